/*
 * Shows one purchasable moderator row: name, cost, description, icon and a hire label chosen by
 * currency. Each frame, Update compares the player's balance in the row's currency with the cost
 * and makes the buy button opaque or transparent. A click while affordable buys through player
 * data, refreshes the top menu and asks the parent list to remove this row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiModeratorItem : MonoBehaviour {
    public int id;
    public Image icon;
    public Text moderatorName;
    public Text number;
    public Text description;

    public Image buttonBg;
    public TextMeshProUGUI buttonText;

    public UiModerators parent;

    private bool isLocked;
    private CurrencyType currencyType;
    private ScottGarland.BigInteger cost;

    #region Monobehaviour callbacks

    void Start () {
    }

    /// <summary>
    /// Only C1 to C4 read a balance. Every other currency leaves the balance at 0, so such a row
    /// unlocks only when its cost is 0 or less.
    /// </summary>
    void Update () {
        CPlayerData data = CPlayerController.instance.PlayerData;
        ScottGarland.BigInteger haveAmount = 0;
        switch (currencyType) {
            case CurrencyType.C0:
                break;
            case CurrencyType.C1:
                haveAmount = data.GetMoney(1);
                break;
            case CurrencyType.C2:
                haveAmount = data.GetMoney(2);
                break;
            case CurrencyType.C3:
                haveAmount = data.GetMoney(3);
                break;
            case CurrencyType.C4:
                haveAmount = data.GetMoney(4);
                break;
            case CurrencyType.C5:
                break;
            case CurrencyType.C6:
                break;
            case CurrencyType.C7:
                break;
            case CurrencyType.C8:
                break;
            case CurrencyType.C9:
                break;
            case CurrencyType.Unknown:
                break;
            default:
                break;
        }

        if (haveAmount >= cost) {
            Unlock();
        } else {
            Lock();
        }
    }

    #endregion

    #region Public functions

    public void SetModeratorName(string textId) {
        CDynamicText cText = moderatorName.GetComponent<CDynamicText>();
        if (cText != null) {
            cText.SetTextID(textId);
        }
    }

    public void SetDescription(string text) {
        description.text = text;
    }

    public void SetCost(ScottGarland.BigInteger val) {
        cost = val;
        // Number2Text yields two parts; the second is drawn smaller with a size-24 rich-text tag.
        string[] numberToString = StringUtils.Number2Text(cost);
        number.text = numberToString[0] + " <size=24>" + numberToString[1] + "</size>";
    }

    /// <summary>
    /// A sprite-tagged label is set only for C0 to C3; other currencies leave the button text as it
    /// was.
    /// </summary>
    public void SetCurrency(CurrencyType c) {
        currencyType = c;
        switch (currencyType) {
            case CurrencyType.C0:
                buttonText.text = "<sprite index=0> Hire";
                break;
            case CurrencyType.C1:
                buttonText.text = "<sprite index=1> Hire";
                break;
            case CurrencyType.C2:
                buttonText.text = "<sprite index=2> Hire";
                break;
            case CurrencyType.C3:
                buttonText.text = "<sprite index=3> Hire";
                break;
            case CurrencyType.C4:
                break;
            case CurrencyType.C5:
                break;
            case CurrencyType.C6:
                break;
            case CurrencyType.C7:
                break;
            case CurrencyType.C8:
                break;
            case CurrencyType.C9:
                break;
            case CurrencyType.RealMoney:
                break;
            case CurrencyType.Unknown:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Lock hides the button background and sets isLocked, the flag that OnButtonBuyClicked checks
    /// to refuse a purchase.
    /// </summary>
    private void Lock() {
        isLocked = true;
        Color c = buttonBg.color;
        c.a = 0;
        buttonBg.color = c;
    }

    private void Unlock() {
        isLocked = false;
        Color c = buttonBg.color;
        c.a = 1;
        buttonBg.color = c;
    }

    public void UpdateIcon() {
        if (icon != null) {
			// The "00" format pads the id to two digits, e.g. id 7 loads
			// "ModeratorIcons/iconmoderator07".
			icon.sprite = Resources.Load<Sprite>("ModeratorIcons/iconmoderator" + id.ToString("00"));
        }
    }
    #endregion

    #region Events Handing

    /// <summary>
    /// On success the parent destroys this row, so nothing should use it after RemoveItem.
    /// </summary>
    public void OnButtonBuyClicked() {
        if (isLocked)
            return;
        // Purchase and destroy the item
        bool success = CPlayerController.instance.PlayerData.BuyModerator(id, true);
        if (success) {
            CSoundManager.instance.PlayButtonEffect(CSoundManager.SoundButtonType.BuyUpgrade);
            CCanvas.instance.topMenu.UpdateDisplayInfo(CPlayerController.instance.PlayerData, false);
            parent.RemoveItem(this);
        }
    }

    public ScottGarland.BigInteger GetCost() {
        return cost;
    }
    #endregion
}
