/*
 * Holds one shop offer read from a spreadsheet row of strings and exposes it through read-only
 * properties. The constructor reads the columns in a fixed order with a running index, so columns
 * must appear as id, type, chapter, name, description, amount, multiplier, one-time flag, unlock
 * condition, price and currency, followed by an optional sale percent and an optional store
 * package id. Any non-numeric value in a required column makes int.Parse or double.Parse throw.
 */
using UnityEngine;

public class ShopItemInfo
{
    /// <summary>
    /// Values follow declaration order (Iap 0, Skipday 1, BuffRevenue 2, AdBuff 3), and the type
    /// column of the data rows is matched against these numbers.
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// For IAP purchase
        /// </summary>
        Iap,
        
        /// <summary>
        /// For skip day
        /// </summary>
        Skipday,
        
        /// <summary>
        /// For revenue buff
        /// </summary>
        BuffRevenue,
        AdBuff
    }

    protected int           id;
    protected ItemType      type;
    protected int           chapterId;
    protected string        name;
    protected string        description;
    protected int           amount;
    protected int           multiplier;
    protected bool          isOneTimePurchase;
    protected int		    unlockCondition;
    protected double        price;
    protected CurrencyType  currency;
    protected double        saleOffPercent;
    protected string        iapId;
    
    public int Id { get { return id; } }
    public ItemType Type { get { return type; } }
    public int ChapterId { get { return chapterId; } }
    public string Name { get { return name; } }
    public string Description { get { return description; } }
    public int Amount { get { return amount; } }
    public int Multiplier { get { return multiplier; } }
    public bool Is1TimePurchase { get { return isOneTimePurchase; } }
    public int UnlockCondition { get{ return unlockCondition; } }
    public double Price { get { return price; } }
    public CurrencyType Currency { get { return currency; } }
    public double SaleOffPercent { get { return saleOffPercent; } }
    public string IAPPackage { get { return iapId; } }
	
    public ShopItemInfo(string[] data)
    {
        // Each read advances colIdx, so inserting or reordering a column shifts every later field.
        int colIdx = 0;
        id = int.Parse(data[colIdx++]);
        int typeId = int.Parse(data[colIdx++]);
        // A type number that matches no member falls back to Iap. For example, a type column of
        // "7" gives ItemType.Iap.
        if (System.Enum.IsDefined(typeof(ItemType), typeId))
        {
            type = (ItemType)typeId;
        }
        else
        {
            type = ItemType.Iap;
        }
        chapterId = int.Parse(data[colIdx++]);
        name = data[colIdx++];
        description = TextManager.CorrectFormat(data[colIdx++]);
        amount = int.Parse(data[colIdx++]);
        multiplier = int.Parse(data[colIdx++]);

        // typeId is reused to read the one-time flag column: any value above 0 means one-time,
        // while 0 or a negative value means repeatable.
        typeId = int.Parse(data[colIdx++]);
        if (typeId > 0)
            isOneTimePurchase = true;
        else
            isOneTimePurchase = false;

        unlockCondition = int.Parse(data[colIdx++]);
        price = double.Parse(data[colIdx++]);
        currency = CurrencyInfo.GetCurrencyType(data[colIdx++]);

        // Shorter rows are accepted: a missing sale column gives 0 and a missing package column
        // gives an empty string.
        if (colIdx < data.Length)
            saleOffPercent = double.Parse(data[colIdx++]);
        else
            saleOffPercent = 0;

        if (colIdx < data.Length)
            iapId = data[colIdx++].Trim();
		else
            iapId = string.Empty;
    }

    /// <summary>
    /// Only BuffRevenue offers report their Multiplier; every other type returns 0.
    /// </summary>
    public double GetRevenueMultiplier()
    {
        if (type == ItemType.BuffRevenue)
            return Multiplier;

        return 0;
    }
}
