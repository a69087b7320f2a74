/*
 * The currencies named in the data tables; CurrencyInfo.GetCurrencyType matches a column's text
 * against these names. C0 is cash, C1..C4 the chapters' money.
 */
public enum CurrencyType
{
    C0,
    C1,
    C2,
    C3,
    C4,
    C5,
    C6,
    C7,
    C8,
    C9,
    RealMoney,
    Unknown
}
