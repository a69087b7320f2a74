/*
 * Holds one generator type row read from columns 0–8: id, name, chapter, interval, three currency
 * kinds, and subject and content text. CompareTo orders types by id. ToString writes the fields
 * back tab-separated in the same column order, with currencies as enum names that GetCurrencyType
 * can read again.
 */
using UnityEngine;


public class GeneratorTypeInfo 
{
	private int id;
	private string name;
	private int chapterId;
	private float interval;
	private CurrencyType unlockCurrencyType;
    private CurrencyType upgradeCurrencyType;
    private CurrencyType revenueCurrencyType;
	private string subject;
	private string content;

    public GeneratorTypeInfo(string[] data)
    {
        id = int.Parse(data[0]);
        name = data[1];
        chapterId = int.Parse(data[2]);
        interval = float.Parse(data[3]);
        unlockCurrencyType = CurrencyInfo.GetCurrencyType(data[4]);
        upgradeCurrencyType = CurrencyInfo.GetCurrencyType(data[5]);
        revenueCurrencyType = CurrencyInfo.GetCurrencyType(data[6]);
        subject = data[7];
        content = data[8];
    }
	public int Id 
	{
		get { return id;  }
	}
	
	public string Name 
	{
		get { return name;  }
	}
	
	public int ChapterId
	{
		get { return chapterId; }
	}

    /// <summary>
    /// The only writable property, so the interval can be changed after loading.
    /// </summary>
    public float Interval 
	{
		get { return interval;  }
        set { interval = value; }
	}
	
	public CurrencyType UnlockCurrencyType 
	{
        get { return unlockCurrencyType; }
    }

    public CurrencyType UpgradeCurrencyType
    {
        get { return upgradeCurrencyType; }
    }

    public CurrencyType RevenueCurrencyType
    {
        get { return revenueCurrencyType; }
    }

    public string Subject
    {
        get { return subject; }
    }

    public string Content
    {
        get { return content; }
    }

    /// <summary>
    /// Returns 1, -1 or 0 from id alone, so two types with equal ids compare equal whatever their
    /// other fields.
    /// </summary>
    public int CompareTo(GeneratorTypeInfo item) 
	{
		if (this.id > item.id) 
		{
			return 1;
		} 
		else if (this.id < item.id) 
		{
			return -1;
		}
		else 
		{
			return 0;
		}
	}
	
	public override string ToString() 
	{
		string result = string.Empty;
		result = id + "\t" + name + "\t" 
			+ chapterId + "\t" 
            + interval + "\t" 
            + unlockCurrencyType + "\t"
            + upgradeCurrencyType + "\t"
            + revenueCurrencyType + "\t"
            + subject + "\t"
			+ content;

		return result;
	}
}
