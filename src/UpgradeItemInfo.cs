/*
 * Holds one upgrade row, which applies a profit or currency boost to one or more generators. The
 * constructor reads fixed column positions, including a colon-separated list of generator ids.
 * GetDescription builds a localized sentence through the live SystemController instance, so it can
 * only be called after that controller's Awake has run. It fills the [name], [number] and
 * [currency] placeholders in the chosen template.
 */
using System.Collections.Generic;

public class UpgradeItemInfo 
{
    public enum Type
    {
        Profit,
        CurrencyBoost
    }

    protected int id;
    protected string name;
    protected int chapterId;
    protected List<int> genIds;
    protected Type upgradeType;
    protected double value;
    protected double price;
    protected CurrencyType currency;

    #region public properties
    public int Id { get { return id; } }
    public string Name { get { return name; } }
    public int ChapterId { get { return chapterId; } }
    public List<int> GenIds { get { return genIds; } }
    public Type UpgradeType { get { return upgradeType; } }
    public double Value { get { return value; } }
    public double Price { get { return price; } }
    public CurrencyType Currency { get { return currency; } }
    #endregion


    public UpgradeItemInfo(string[] data)
    {
        id = int.Parse(data[0]);
        name = data[1];
        chapterId = int.Parse(data[2]);
        genIds = new List<int>();

        // Generator ids are separated by colons, so "3:4:7" gives [3, 4, 7]. An empty or
        // non-numeric part makes int.Parse throw.
        string[] dataParsing = data[3].Split(':');
        for (int i = 0; i < dataParsing.Length; i++)
        {
            genIds.Add(int.Parse(dataParsing[i]));
        }

        // Type code 1 is Profit and 2 is CurrencyBoost. Any other code falls back to Profit.
        switch (int.Parse(data[4]))
        {
            case 1:
                upgradeType = Type.Profit;
                break;
            case 2:
                upgradeType = Type.CurrencyBoost;
                break;
            default:
                upgradeType = Type.Profit;
                break;
        }

        value = double.Parse(data[5]);
        price = double.Parse(data[6]);
        currency = CurrencyInfo.GetCurrencyType(data[7]);
    }
	
    /// <summary>
    /// The language defaults to EN rather than the current language, so callers must pass
    /// currentLanguage to follow the player's setting.
    /// </summary>
    public string GetDescription(TextManager.Lang lg = TextManager.Lang.EN)
    {
        string strDes = string.Empty;
        switch (upgradeType)
        {
            case Type.Profit:       
                {
                    // An upgrade for a single generator names that generator in the text. An
                    // upgrade covering several uses the shared "_ALL" template, which has no name
                    // placeholder filled.
                    if (genIds.Count == 1)
                    {
                        strDes = SystemController.instance.GetTextManager().GetTextString("TXT_UPGRADE_DES_1", lg);
                        string genName = string.Empty;
                        GeneratorInfo genInfo = SystemController.instance.ConfigManager.ChapterConstInfo.GetGeneratorInfo(genIds[0]);
                        genName = SystemController.instance.GetTextManager().GetTextString(genInfo.TextIdName, lg);
                        strDes = strDes.Replace("[name]", genName);
                    }
                    else
                        strDes = SystemController.instance.GetTextManager().GetTextString("TXT_UPGRADE_DES_1_ALL", lg);
                    break;
                }
            case Type.CurrencyBoost:
                strDes = SystemController.instance.GetTextManager().GetTextString("TXT_UPGRADE_DES_2", lg);
                break;
        }

        // strDes is empty only when the template exists but has no text in that language column,
        // because an unknown id returns the id itself.
        if (strDes.CompareTo(string.Empty) != 0)
        {
            strDes = strDes.Replace("[number]", value.ToString());
            // The [currency] placeholder receives an index digit from 0 to 3. Currency types other
            // than the four listed keep the default of 2.
            int cIdx = 2;
            switch (currency)
            {
                case CurrencyType.C0:
                    cIdx = 0;
                    break;
                case CurrencyType.C1:
                    cIdx = 1;
                    break;
                case CurrencyType.C2:
                    cIdx = 2;
                    break;
                case CurrencyType.C3:
                    cIdx = 3;
                    break;
            }
            strDes = strDes.Replace("[currency]", cIdx.ToString());
        }
        return strDes;
    }
}
