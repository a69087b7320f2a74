/*
 * Builds the bottom menu from the text ids the text manager returns, placing one prefab instance
 * per id from left to right in the content rect and mapping each id to a screen. It also
 * coordinates the items. ItemClickHandler resets every item except the clicked one and hides the
 * panel for CBottomItem.currentScreen. TurnOffItem only resets the look of the items for a given
 * screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CBottomItemList : MonoBehaviour {
	/// <summary>
	/// The first item sits 140 units in, and every later item is 160 units further along.
	/// </summary>
	public const float ITEM_1ST_OFFSET = 140f;
	public const float ITEM_WIDTH = 160f;

	public CBottomItem prefab;
	public RectTransform content;

	void Start () {
		string[] lstTextIdMenuItems = SystemController.instance.GetTextManager ().GetMenuItemsText ();
		for (int i = 0; i < lstTextIdMenuItems.Length; i++) {
			CBottomItem item = AddMenuItem ();
			// Ids are trimmed before matching. Any id not listed below maps to Home.
			item.TextId = lstTextIdMenuItems[i].Trim();
			if (item.TextId.Equals("TXT_MENU_GMTOOLS")) {
				item.screen = CBottomItem.Screen.Debug;			
			} else if(item.TextId.Equals("TXT_MENU_SHOP")) {
				item.screen = CBottomItem.Screen.Shop;
			} else if(item.TextId.Equals("TXT_MENU_MANAGER")) {
				item.screen = CBottomItem.Screen.Moderators;
			} else if(item.TextId.Equals("TXT_MENU_UPGRADE")) {
				item.screen = CBottomItem.Screen.Upgrades;
			} else if(item.TextId.Equals("TXT_MENU_ACHIVEMENT")) {
				item.screen = CBottomItem.Screen.Achievements;
			} else if(item.TextId.Equals("TXT_MENU_RESET")) {
				item.screen = CBottomItem.Screen.Reset;
			} else if(item.TextId.Equals("TXT_MENU_FRIEND")) {
				item.screen = CBottomItem.Screen.Friends;
			} else if(item.TextId.Equals("TXT_MENU_SETTING")) {
				item.screen = CBottomItem.Screen.Settings;
			} else {
				item.screen = CBottomItem.Screen.Home;
			} 
			// Icons are assigned in creation order, so the sprite order follows the text-id order.
			item.UpdateIcon();
		}
		ScrollToIndex (0);
	}

	void Update () {

	}

	/// <summary>
	/// The offset is computed before Instantiate, so childCount still equals the new item's index.
	/// For example, with two children the offset is 140 + 320 = 460 and the new id is 2. The
	/// content width then becomes 160 × 3 + 140 = 620.
	/// </summary>
	public CBottomItem AddMenuItem () {
		float offset = ITEM_1ST_OFFSET + ITEM_WIDTH * content.transform.childCount;
		CBottomItem item = Instantiate (prefab, content.transform);
		item.id = content.transform.childCount - 1;
		RectTransform itemRect = item.GetComponent<RectTransform> ();
		itemRect.anchoredPosition3D += Vector3.right * offset;
		Vector2 rectSize = content.sizeDelta;
		rectSize.x = ITEM_WIDTH * content.transform.childCount + ITEM_1ST_OFFSET;
		content.sizeDelta = rectSize;
		return item;
	}

	/// <summary>
	/// The content x is set to half its width plus 160 per index. For example, with a width of 620
	/// and i = 0, x is 310.
	/// </summary>
	public void ScrollToIndex (int i = 0) {
		Vector2 rectSize = content.sizeDelta;
		Vector3 contentAnchoredPos = content.anchoredPosition3D;
		contentAnchoredPos.x = rectSize.x / 2f + ITEM_WIDTH * i;
		content.anchoredPosition3D = contentAnchoredPos;
	}

	/// <summary>
	/// The clicked item is left alone because its own clickHandle toggles it next. The previous
	/// screen is hidden with SetActive(false) instead of Close, and for moderators only the flag is
	/// cleared.
	/// </summary>
	public void ItemClickHandler (int clickedID) {
		for (int i = 0; i < content.transform.childCount; i++) {
			CBottomItem item = content.transform.GetChild (i).GetComponent<CBottomItem> ();
			if (item != null && item.id != clickedID) {
				item.SetIconActive (false);
			}
		}
		switch (CBottomItem.currentScreen) {
			case CBottomItem.Screen.Home:
				break;
			case CBottomItem.Screen.Shop:
				UiShop shopScreen = CCanvas.instance.shop;
				if (shopScreen != null) {
					shopScreen.SetActive (false);
				}
				break;
			case CBottomItem.Screen.Moderators:
				UiModerators moderators = CCanvas.instance.menuModerators;
				if (moderators != null) {
					moderators.IsActivated = false;
				}
				break;
			case CBottomItem.Screen.Upgrades:
				if (CCanvas.instance.upgradesPopup != null) {
					UiUpgrades popupUpgrades = CCanvas.instance.upgradesPopup;
					popupUpgrades.SetActive (false);
				}
				break;
			case CBottomItem.Screen.Achievements:
				UiAchievements popupAchievement = CCanvas.instance.achievementsPopup;
				if (popupAchievement != null) {
					popupAchievement.SetActive (false);
				}
				break;
			case CBottomItem.Screen.Reset:
				CUiResetMainScreen popupReset = CCanvas.instance.resetMainScreen;
				if (popupReset != null) {
					popupReset.SetActive (false);
				}
				break;
			case CBottomItem.Screen.Friends:
				break;
			case CBottomItem.Screen.Settings:
				var popupSetting = CCanvas.instance.popUpSetting;
				if (popupSetting != null) {
					popupSetting.SetActive (false);
				}
				break;
			case CBottomItem.Screen.Debug:
				CDebugSetting menuDebugTool = CCanvas.instance.debugSetting;
				if (menuDebugTool != null) {
					menuDebugTool.SetActive (false);
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// This changes only the look of the matching items and leaves currentScreen and any open panel
	/// unchanged.
	/// </summary>
	public void TurnOffItem(CBottomItem.Screen screen) {
		for (int i = 0, n = content.transform.childCount; i < n; i++) {
			CBottomItem item = content.transform.GetChild (i).GetComponent<CBottomItem> ();
			if (item != null && item.screen == screen) {
				item.SetIconActive (false);
			}
		}
	}
}
