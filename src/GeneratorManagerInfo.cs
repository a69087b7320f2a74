/*
 * Parses one moderator row: id, name, generator id, kind, buff value, cost, currency, description
 * and display order in columns 0–8.
 */
using System;

public class GeneratorManagerInfo
{
    public enum Type
    {
        AutoTap = 0,
        PostDiscount = 1
    }

    int id;
    string name;
    int generatorTypeId;
    Type type;
    float buffVal;
    double cost;
    CurrencyType currency;
    string description;
    int order;

    public GeneratorManagerInfo(string[] data)
    {
        id = int.Parse(data[0]);
        name = data[1];
        generatorTypeId = int.Parse(data[2]);
        // Type code 1 is AutoTap and 2 is PostDiscount. Any other code leaves the field at its
        // default, AutoTap (0). Missing columns or non-numeric text make the parse throw.
        switch (int.Parse(data[3]))
        {
            case 1:
                type = Type.AutoTap;
                break;
            case 2:
                type = Type.PostDiscount;
                break;
            default:
                break;
        }
        buffVal = float.Parse(data[4]);
        cost = double.Parse(data[5]);
        currency = CurrencyInfo.GetCurrencyType(data[6]);
        description = data[7];
        order = int.Parse(data[8]);
    }

    public int Id
    {
        get { return id; }
    }

    public string Name
    {
        get { return name; }
    }

    public int GeneratorId
    {
        get { return generatorTypeId; }
    }

    public float BuffValue
    {
        get { return buffVal; }
    }

    public double Cost
    {
        get { return cost; }
    }

    public CurrencyType Currency
    {
        get { return currency; }
    }

    public string Description
    {
        get { return description; }
    }

    public Type ManagerType
    {
        get { return type; }
    }

    public int Order
    {
        get { return order; }
    }
}
