/*
 * Shows one upgrade row and lets the player buy it. The menu fills its fields, then calls
 * SetCurrency, SetCost and UpdateIcon. After that, Update polls the player's balance every frame
 * and enables or disables the buy button to match. A click goes either to the shop-item purchase
 * path (third tab) or to the upgrade purchase path. The upgrade path asks the parent UiUpgrades to
 * drop this row and close the gap.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ScottGarland;
using System.Collections.Generic;

public class UiUpgradeItem : MonoBehaviour {

    public Image icon;
    public Text upgradeName;
    public TextMeshProUGUI description;
    public Text cost;
    public Image btnBg;
    public TextMeshProUGUI buttonText;
    public UiUpgrades parent;

    public UiUpgrades.UpgradeTab tab;
    public int chapterId;

    /// <summary>
    /// Set only through SetCurrency; it decides which balance Update compares against costNumber.
    /// </summary>
    private CurrencyType currencyType;
    private BigInteger costNumber = 0;

    /// <summary>
    /// Starts true, so clicks are ignored until the first Update has compared the balance with the
    /// cost.
    /// </summary>
    private bool isLocked = true;
    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        // Re-reads the balance each frame, so the button follows spending and earning without any
        // event wiring. C0 reads Cash; C1 to C4 read GetMoney with the matching number.
        CPlayerData data = CPlayerController.instance.PlayerData;
        BigInteger curMoney = 0;
        switch (currencyType)
        {
            case CurrencyType.C0:   // Cash
                curMoney = data.Cash;
                break;
            case CurrencyType.C1:   
                curMoney = data.GetMoney(1);
                break;
            case CurrencyType.C2:   
                curMoney = data.GetMoney(2);
                break;
            case CurrencyType.C3:  
                curMoney = data.GetMoney(3);
                break;
            case CurrencyType.C4:   
                curMoney = data.GetMoney(4);
                break;
        }
        // An exact match counts as affordable: balance 500 against cost 500 unlocks.
        if (curMoney >= costNumber) {
            Unlock();
        }
        else {
            Lock();
        }
    }

    public int Id { get; set; }
    public void OnButtonBuyClicked() {
        // The lock flag is the only gate here; the faded background is just its visual side.
        if (isLocked) return;
        if (tab == UiUpgrades.UpgradeTab.TAB3) {
            // Third-tab rows get chapterId from the shop item itself, and a chapter of 0 makes the
            // click do nothing.
            if (chapterId == 0) return;
            ShopItemInfo itemInfo = SystemController.instance.ConfigManager.GetShopItemById(Id);
            bool res = CPlayerController.instance.PlayerData.BuyItem(itemInfo);
            if (!res) return;
            CPlayerChapter playerChapter = CPlayerController.instance.PlayerData.GetChapter(itemInfo.ChapterId);
            // The chapter comes from the shop item's ChapterId, not from the menu's current
            // chapter. One unit is recorded before saving.
            playerChapter.BoughtIbShopItem(Id, 1);
            CPlayerController.instance.Save(true);
        }

        else {
            bool res = CPlayerController.instance.PlayerData.BuyUpgrade(Id);
            if (res) {
                CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.BuyUpgrade);
                CCanvas.instance.topMenu.UpdateDisplayInfo(CPlayerController.instance.PlayerData, false);
                // The row is destroyed and the list re-laid out only after a successful purchase.
                // A failed BuyUpgrade leaves it untouched.
                parent.RemoveItem(tab, this);
            }
        }       
    }

    /// <summary>
    /// The getter and setter both tolerate an unassigned Text field, so rows from prefabs without a
    /// name label still work.
    /// </summary>
    public string UpgradeName {
        get {
            if (upgradeName == null)
                return null;
            return upgradeName.text;
        }
        set {
            if (upgradeName == null)
                return;
            upgradeName.text = value;
        }
    }

    public string Description {
        get {
            if (description == null)
                return null;
            return description.text;
        }
        set {
            if (description == null)
                return;
            description.text = value;
        }
    }

    /// <summary>
    /// The setter and the cost label both come from this one value, so callers must go through here
    /// rather than setting costNumber alone.
    /// </summary>
    public void SetCost(BigInteger val) {
        costNumber = val;
        string[] result = StringUtils.Number2Text(costNumber);
        // Joins the first part of the formatted number with the second part, which rich text draws
        // at size 24.
        cost.text = result[0] + " <size=24>" + result[1] + "</size>";
    }

    public void SetCurrency(CurrencyType c) {
        currencyType = c;
        switch (currencyType)
        {
            case CurrencyType.C0:   // Cash
                // The sprite index in the tag matches the currency number, 0 to 3.
                buttonText.text = "<sprite index=0> Buy";
                break;
            case CurrencyType.C1:
                buttonText.text = "<sprite index=1> Buy";
                break;
            case CurrencyType.C2:
                buttonText.text = "<sprite index=2> Buy";
                break;
            case CurrencyType.C3:
                buttonText.text = "<sprite index=3> Buy";
                break;
            case CurrencyType.C4:
                break;
        }
    }

    /// <summary>
    /// Sets the background alpha to 0 and keeps its RGB, so Unlock can restore it by setting alpha
    /// back to 1.
    /// </summary>
    private void Lock() {
        isLocked = true;
        Color c = btnBg.color;
        c.a = 0f;
        btnBg.color = c;
    }

    private void Unlock() {
        isLocked = false;
        Color c = btnBg.color;
        c.a = 1f;
        btnBg.color = c;
    }

    /// <summary>
    /// Depends on tab, chapterId and Id already being set, so the menu calls it last.
    /// </summary>
    public void UpdateIcon() {
        if (icon == null)
            return;
        if (tab == UiUpgrades.UpgradeTab.TAB3) {
            icon.sprite = Resources.Load<Sprite>("UpgradeIcons/upgradeprofitchap" + chapterId);
            return;
        }
        UpgradeItemInfo itemInfo = SystemController.instance.configManager.GetUpgradeItemInfoById(Id);
        if (itemInfo != null) {
            Sprite s = null;
            List<int> genIds = itemInfo.GenIds;
            switch (itemInfo.UpgradeType) {
                case UpgradeItemInfo.Type.Profit:
                    // A Profit upgrade tied to exactly one generator uses that generator's post
                    // icon, e.g. GenIds [7] loads PostIcons/IconPost7. Two or more generators fall
                    // back to the chapter profit icon.
                    if (genIds.Count == 1) {
                        s = Resources.Load<Sprite>("PostIcons/IconPost" + genIds[0]);
                    }
                    else {
                        s = Resources.Load<Sprite>("UpgradeIcons/upgradeprofitchap" + chapterId);
                    }
                    break;
                case UpgradeItemInfo.Type.CurrencyBoost:
                    s = Resources.Load<Sprite>("UpgradeIcons/UpgradeBoostChap" + chapterId);
                    break;
            }            
            // Any other upgrade type leaves s null and so clears the icon. If the config has no
            // entry, the old sprite is kept.
            icon.sprite = s;
        }
    }
}
