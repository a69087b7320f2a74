/*
 * A bottom menu button that switches between a full-size active look and a smaller normal look,
 * and opens or closes one screen panel when clicked. Start takes the layout as authored as the
 * active pose, derives the normal pose from it and snaps to normal. SetIconActive only sets
 * targets, and Update eases every animated value toward them each frame. The static currentScreen
 * is shared by all items: clickHandle asks the parent CBottomItemList to reset the other items and
 * hide the open screen before it toggles its own. The static sprite counter hands out icons in the
 * order that items call UpdateIcon.
 */
using UnityEngine;
using UnityEngine.UI;

public class CBottomItem : MonoBehaviour {

	public const float SCALE_ACTIVE = 1.0f;

	public const float SCALE_NORMAL = 0.75f;

	public const float EFFECT_SPEED = 0.5f;

	public Sprite[] listSprite;

	/// <summary>
	/// Shared by every item, so each UpdateIcon call takes the next sprite in listSprite;
	/// listSprite needs an entry for every index reached, or the lookup throws.
	/// </summary>
	public static int curIndexSprite = 0;

	public enum Screen {
		Home, Shop, Moderators, Upgrades, Achievements, Reset, Friends, Settings, Debug
	}

	/// <summary>
	/// Written by clickHandle and read by CBottomItemList.ItemClickHandler to decide which screen
	/// to hide; it falls back to Home when an item is toggled off.
	/// </summary>
	public static Screen currentScreen;

	public Screen screen;

	private string textId;

	public Image board;

	public RectTransform boardRect;

	public RectTransform icon;

	public Image iconImage;

	public Image notification;

	public Text caption;

	private Vector3 iconActivePos;

	private Vector3 iconNormalPos;

	private Vector3 boardActivePos;

	private Vector3 boardNormalPos;

	private Vector3 activeScale;

	private Vector3 iconTargetPos;

	private Vector3 boardTargetPos;

	private Vector3 oldPos;

	private CBottomItemList bottomItemList;

	private RectTransform rectTransform;

	public int id;

	private bool isActive;

	private Color STROKE_COLOR_NORMAL = new Color (15f, 153f, 248f, 255f);

	private Color STROKE_COLOR_ACTIVE = new Color (255f, 255f, 255f, 255f);

	private float captionTargetAlpha = 1f;

	private float boardTargetProgress = 1f;

	private float targetScale = SCALE_ACTIVE;

	/// <summary>
	/// The setter also pushes the id to a CDynamicText on the caption, when one is present, so the
	/// caption text follows the id.
	/// </summary>
	public string TextId {
		get {
			return textId;
		}
		set {
			textId = value;
			CDynamicText text = caption.GetComponent<CDynamicText> ();
			if (text != null) {
				text.SetTextID (textId);
			}
		}
	}

	/// <summary>
	/// The current positions and scale are stored as the active pose, so the prefab has to be laid
	/// out in its active state. The normal icon sits at (0, 50, 0) and the normal board 20 units
	/// below its active position. The list is looked up two levels up the hierarchy. The forced
	/// call at the end starts the item in the normal look with no animation.
	/// </summary>
	void Start () {
		rectTransform = GetComponent<RectTransform> ();
		oldPos = rectTransform.anchoredPosition3D;
		bottomItemList = transform.parent.parent.GetComponent<CBottomItemList> ();
		iconActivePos = icon.anchoredPosition3D;
		iconTargetPos = iconActivePos;
		iconNormalPos = new Vector3 (0f, 50f, 0f);
		boardActivePos = boardRect.anchoredPosition3D;
		boardTargetPos = boardActivePos;
		boardNormalPos = boardActivePos + Vector3.down * 20f;
		activeScale = transform.localScale;
		notification.gameObject.SetActive (false);
		SetIconActive (false, true);
	}

	/// <summary>
	/// Outside debug builds index 0 is skipped, so the first sprite only shows when IS_DEBUG is
	/// set. For example, without debug the first item gets sprite 1 and the second gets sprite 2.
	/// </summary>
	public void UpdateIcon () {
		if (!SystemController.IS_DEBUG && curIndexSprite == 0) {
			curIndexSprite = 1;
		}
		this.iconImage.sprite = listSprite [curIndexSprite];
		curIndexSprite++;
	}

	/// <summary>
	/// Each lerp moves halfway to its target every frame, so the speed depends on frame rate. For
	/// example, scale goes from 0.75 toward 1 through 0.875 and then 0.9375. The board's x scale
	/// and the item's uniform scale both follow targetScale.
	/// </summary>
	void Update () {
		board.fillAmount = Mathf.Lerp (board.fillAmount, boardTargetProgress, EFFECT_SPEED);
		board.transform.localScale = Vector3.Lerp (board.transform.localScale,
			new Vector3 (
				targetScale, board.transform.localScale.y, board.transform.localScale.z
			), EFFECT_SPEED);
		SetCaptionAlpha (Mathf.Lerp (caption.color.a, captionTargetAlpha, EFFECT_SPEED));
		transform.localScale = Vector3.one * Mathf.Lerp (transform.localScale.x, targetScale, EFFECT_SPEED);
		icon.anchoredPosition3D = Vector3.Lerp (icon.anchoredPosition3D, iconTargetPos, EFFECT_SPEED);
		boardRect.anchoredPosition3D = Vector3.Lerp (boardRect.anchoredPosition3D, boardTargetPos, EFFECT_SPEED);
	}

	/// <summary>
	/// Without forced, only the targets change and Update animates toward them. With forced, the
	/// same targets are applied at once.
	/// </summary>
	public void SetIconActive (bool value, bool forced = false) {
		isActive = value;
		captionTargetAlpha = value ? 1 : 0;
		boardTargetProgress = value ? 1 : 0;
		targetScale = value ? SCALE_ACTIVE : SCALE_NORMAL;
		iconTargetPos = value ? iconActivePos : iconNormalPos;
		boardTargetPos = value ? boardActivePos : boardNormalPos;
		if (forced) {
			board.fillAmount = boardTargetProgress;
			SetCaptionAlpha (captionTargetAlpha);
			transform.localScale = Vector3.one * targetScale;
			icon.anchoredPosition3D = iconTargetPos;
			boardRect.anchoredPosition3D = boardTargetPos;
		}
	}

	private void SetCaptionAlpha (float a) {
		Color color = caption.color;
		color.a = a;
		caption.color = color;
	}

	public bool IsActive {
		get {
			return isActive;
		}
	}

	/// <summary>
	/// The list resets the other items only when this item's screen is not already the current one.
	/// It then hides the previous screen through currentScreen, before this item toggles and
	/// currentScreen is overwritten.
	/// </summary>
	public void clickHandle () {
		if (currentScreen != screen) {
			bottomItemList.ItemClickHandler (id);
		}
		isActive = !isActive;
		SetIconActive (isActive);
		if (isActive) {
			currentScreen = screen;
		} else {
			currentScreen = Screen.Home;
		}
		switch (screen) {
			case Screen.Home:
				break;
			case Screen.Shop:
				// Init runs before SetActive so the shop is filled when it appears.
				UiShop shopScreen = CCanvas.instance.shop;
				if (shopScreen != null) {
					if (isActive) {
						shopScreen.Init ();
						shopScreen.SetActive (isActive);
					} else {
						shopScreen.Close ();
					}
				}
				break;
			case Screen.Moderators:
				UiModerators mod = CCanvas.instance.menuModerators;
				if (mod != null) {
					if (isActive) {
						// The moderators menu is shown through its IsActivated flag and InitItems,
						// not SetActive.
						mod.IsActivated = isActive;
						mod.InitItems ();
					} else {
						mod.Close ();
					}
				}
				break;
			case Screen.Upgrades:
				if (CCanvas.instance.upgradesPopup != null) {
					UiUpgrades popupUpgrades = CCanvas.instance.upgradesPopup;
					if (isActive) {
						popupUpgrades.SetActive (isActive);
						popupUpgrades.InitTabs ();
					} else {
						popupUpgrades.Close ();
					}
				}
				break;
			case Screen.Achievements:
				UiAchievements popupAchievement = CCanvas.instance.achievementsPopup;
				if (popupAchievement != null) {
					if (isActive) {
						popupAchievement.SetActive (isActive);
					} else {
						popupAchievement.Close ();
					}
				}
				break;
			case Screen.Reset:
				CUiResetMainScreen popupReset = CCanvas.instance.resetMainScreen;
				if (popupReset != null) {
					// The chapter id is set on both open and close.
					popupReset.SetChapterId (CCanvas.instance.chapterId);
					if (isActive) {
						popupReset.SetActive (isActive);
					} else {
						popupReset.Close ();
					}
				}
				break;
			case Screen.Friends:
				break;
			case Screen.Settings:
				var popupSetting = CCanvas.instance.popUpSetting;
				if (popupSetting != null) {
					if(isActive) {
						popupSetting.SetActive (isActive);
					} else{
						popupSetting.Close();
					}
				}
				break;
			case Screen.Debug:
				CDebugSetting menuDebugTool = CCanvas.instance.debugSetting;
				if (menuDebugTool != null) {
					// The debug tool is shown or hidden directly with SetActive, and InitData runs
					// only when it opens.
					menuDebugTool.SetActive (isActive);
					if (isActive) {
						menuDebugTool.InitData ();
					}
				}
				break;
			default:
				break;
		}
	}
}
