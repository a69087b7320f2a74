/*
 * One shop row. The shop fills its fields, and buying runs BuyThisItem, which asks the player data
 * to buy the item by id. It then applies the item's effect, refreshes the menus and saves. Chapter
 * items also refresh the shop's buff totals through parent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiShopItem : MonoBehaviour {
    public Text itemName;
    public Image itemIcon;
    public Image saleOff;
    public Text saleOffText;
    public TextMeshProUGUI description;
    public TextMeshProUGUI priceTag;
    public Button buyButton;

    /// <summary>
    /// The shop that built this row; used to refresh buff totals after a chapter purchase.
    /// </summary>
    public UiShop parent;

    public UiShop.Tab tab;
    public int id;
    public double price;
    public GameObject hudObj;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateInfo()
    {
        // Item-shop price followed by an inline currency sprite; IAP rows set priceTag directly
        // instead.
        priceTag.text = price + "  <sprite index=0>";
    }

    public void BuyThisItem() {
        Debug.Log("Buy item " + id);
        ShopItemInfo info = SystemController.instance.ConfigManager.GetShopItemById(id);
        bool result = CPlayerController.instance.PlayerData.BuyItem(info);
        // A rejected purchase returns before any effect is applied or any save.
        if (!result) {
            return;
        }
        if (info.ChapterId == 0) {
            if (info.Type == ShopItemInfo.ItemType.Iap) {
            }
            else if (info.Type == ShopItemInfo.ItemType.Skipday) {
				int num = info.Amount;
				int mul = info.Multiplier;
				// Skip-day items grant the daily reward Amount times, using the item's multiplier
				// each time.
				for (int i = 0; i < num; i++)
				{
            		CPlayerController.instance.PlayerData.ReceiveDailyReward(mul);
				}
            }
            else if (info.Type == ShopItemInfo.ItemType.AdBuff)
            {
                
            }
            
            CCanvas.instance.topMenu.UpdateDisplayInfo(CPlayerController.instance.PlayerData, false);
        }
        else {
            CPlayerChapter chap = CPlayerController.instance.PlayerData.GetChapter(info.ChapterId);
            // Chapter items add one to the chapter's bought count, which UpdateBuffInfo multiplies
            // into the total shown.
            chap.BoughtIbShopItem(id, 1);

            if (parent != null)
            {
                parent.UpdateBuffInfo();
            }
        }

        // Hides only the button; the row stays until the shop is rebuilt, which filters out bought
        // one-time items.
        if (info.Is1TimePurchase)
        {
            if (buyButton != null)
            {
                buyButton.gameObject.SetActive(false);
            }
        }
        CPlayerController.instance.Save(true);
    }
}
