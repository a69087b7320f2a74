/// <summary>
/// Parses a currency row, taking its type from column 2 and its name from column 3. GetCurrencyType
/// matches a string exactly against each CurrencyType name and returns Unknown when none match.
/// </summary>
public class CurrencyInfo
{
    private CurrencyType type;
    private string name;

    public CurrencyInfo(string[] data)
    {
        type = GetCurrencyType(data[2]);
        name = data[3];
    }

    public CurrencyType Type
    {
        get { return type; }
    }

    public string Name
    {
        get { return name; }
    }

    public static CurrencyType GetCurrencyType(string str)
    {
        CurrencyType result = CurrencyType.Unknown;

        foreach (var value in System.Enum.GetValues(typeof(CurrencyType)))
        {
            var type = (CurrencyType)value;
            if (str.CompareTo(type.ToString("G")) == 0)
            {
                result = type;
            }
        }

        return result;
    }
}
