/*
 * Holds miscellaneous tuning values read from a key/value table. Every row's raw text goes into
 * _data, three chapter buff rows become fractions, and every other row is parsed as a
 * comma-separated int list. After parsing, GenResetConsts derives a money threshold for each
 * chapter. GetClaimResetValue then computes the reset payout as Reset_Convert_Num[chapter] ×
 * sqrt(money / Reset_Quotient_In_Sqrt).
 */
using System;
using System.Collections.Generic;
using ScottGarland;

public class CDataMiscConst
{
    private Dictionary<string, string> _data;
    /// <summary>
    /// Keyed by row name; only rows whose whole value parsed as ints appear here.
    /// </summary>
    private Dictionary<string, List<int>> _intValues;

    public CDataMiscConst(List<string[]> inputList)
    {
        C4BuffC3 = 0;
        C3BuffC2 = 0;
        C2BuffC1 = 0;
        _data = new Dictionary<string, string>();
        _intValues = new Dictionary<string, List<int>>();

        foreach (var line in inputList)
        {
            if (line.Length < 2)
                continue;
            // This runs outside the try, so a duplicate key throws out of the constructor. Parse
            // failures below are swallowed and leave the key only in _data.
            _data.Add(line[0], line[1]);
            try
            {
                if (line[0].Equals("C2_Buff_Chapter_1"))
                {
                    // Converts a percent to a fraction: "25" becomes 0.25.
                    C2BuffC1 = Convert.ToDouble(line[1]) * 0.01;
                }
                else if (line[0].Equals("C3_Buff_Chapter_2"))
                {
                    C3BuffC2 = Convert.ToDouble(line[1]) * 0.01;
                }
                else if (line[0].Equals("C4_Buff_Chapter_3"))
                {
                    C4BuffC3 = Convert.ToDouble(line[1]) * 0.01;
                }
                else
                {
                    // Quotes become spaces before splitting, so a quoted "1, 5, 10" yields [1, 5,
                    // 10]. One non-numeric item throws, and the whole list for that key is
                    // dropped.
                    string[] values = line[1].Replace('"', ' ').Trim().Split(',');
                    List<int> listValues = new List<int>();
                    foreach (var value in values)
                    {
                        listValues.Add(Convert.ToInt32(value.Trim()));
                    }
                    _intValues.Add(line[0], listValues);
                }
            }
            catch (System.Exception)
            {
            }
        }

        // Runs after the loop because it reads Reset_* keys from both dictionaries.
        GenResetConsts();
    }

    public double C2BuffC1 { get; private set; }
    public double C3BuffC2 { get; private set; }
    public double C4BuffC3 { get; private set; }

    public Dictionary<string, string> DataConst
    {
        get { return _data; }
        set { _data = value; }
    }

    public string GetValue(string key)
    {
        string result = string.Empty;
        if (!_data.TryGetValue(key, out result))
            result = string.Empty;

        return result;
    }

    /// <summary>
    /// A missing key gives a new empty list rather than null.
    /// </summary>
    public List<int> GetIntValues(string key)
    {
        List<int> result = null;
        if (!_intValues.TryGetValue(key, out result))
            result = new List<int>();

        return result;
    }

    private void GenResetConsts()
    {
        List<int> resetClaimMins = GetIntValues("Reset_Claim_Min");
        List<int> resetConvertNum = GetIntValues("Reset_Convert_Num");
        string resetQuotientInSqrtStr = GetValue("Reset_Quotient_In_Sqrt");
        BigInteger resetQuotientInSqrt;
        if (!string.IsNullOrEmpty(resetQuotientInSqrtStr))
        {
            resetQuotientInSqrt = new BigInteger(resetQuotientInSqrtStr);
        }
        else
        {
            resetQuotientInSqrt = 1000000000000000L;
        }

        chaptersMoneyCanReset = new Dictionary<int, BigInteger>();
        // Chapter ids start at 1 and follow the order of Reset_Convert_Num. A chapter without a
        // matching Reset_Claim_Min entry uses 100 as its already-squared minimum.
        int chapterId = 1;
        foreach (var factor in resetConvertNum)
        {
            BigInteger factorFractionBottom = (BigInteger)Math.Pow(factor, 2);
            BigInteger claimResetMin = 100;
            if (resetClaimMins != null && chapterId - 1 < resetClaimMins.Count)
                claimResetMin = (BigInteger)Math.Pow(resetClaimMins[chapterId - 1], 2);
            // Inverts the claim formula: money = min² × quotient / factor². With min 10, factor 2
            // and quotient 10^15, the threshold is 100 × 10^15 / 4 = 2.5×10^16, where the claim is
            // exactly 2 × sqrt(25) = 10.
            claimResetMin = claimResetMin * resetQuotientInSqrt / factorFractionBottom;
            chaptersMoneyCanReset.Add(chapterId, claimResetMin);
            ++chapterId;
        }
    }
    private Dictionary<int, BigInteger> chaptersMoneyCanReset;
    public BigInteger GetFirstValueCanReset(int chapId)
    {
        if (!chaptersMoneyCanReset.ContainsKey(chapId))
            return 0;
        return chaptersMoneyCanReset[chapId];
    }

    public BigInteger GetClaimResetValue(int chapId, BigInteger currentMoney)
    {
        // Returns 0 for an unknown chapter or for money below its threshold. Passing this check
        // also guarantees resetConvertNum has an entry at chapId - 1.
        if (!chaptersMoneyCanReset.ContainsKey(chapId) || currentMoney < chaptersMoneyCanReset[chapId])
            return 0;

        string resetQuotientInSqrtStr = GetValue("Reset_Quotient_In_Sqrt");
        BigInteger resetQuotientInSqrt;
        if (!string.IsNullOrEmpty(resetQuotientInSqrtStr))
        {
            resetQuotientInSqrt = new BigInteger(resetQuotientInSqrtStr);
        }
        else
        {
            resetQuotientInSqrt = 1000000000000000L;
        }

        BigInteger result;
        List<int> resetConvertNum = GetIntValues("Reset_Convert_Num");
        // Index [0] is used as a mantissa and [1] as a base-ten exponent, so the root is taken
        // without building a huge double.
        double[] resetQuotientInSqrtChecks = BigInteger.ToDoubleWithPower(resetQuotientInSqrt);
        double[] currentMoneyChecks = BigInteger.ToDoubleWithPower(currentMoney);
        double sqrX = currentMoneyChecks[0] / resetQuotientInSqrtChecks[0];
        int power = (int)currentMoneyChecks[1] - (int)resetQuotientInSqrtChecks[1];
        // A negative exponent is folded into the mantissa, and an odd one is made even so halving
        // it stays exact. Example: 4 at power 20 over 1 at power 15 gives 4 at power 5, then 40 at
        // power 4. The root is 6.32…, times factor 2 gives 12.65 at power 2, which rounds to 1265.
        if (power < 0)
        {
            sqrX *= Math.Pow(10, power);
            power = 0;
        }
        else if (power % 2 != 0)
        {
            power -= 1;
            sqrX *= 10;
        }
        sqrX = Math.Sqrt(sqrX);
        sqrX *= resetConvertNum[chapId - 1];
        power /= 2;
        // Below 10^300 the exponent can be folded into a double and rounded. Above it, the
        // mantissa/exponent BigInteger constructor is used.
        if (power < 300)
        {
            sqrX *= Math.Pow(10, power);
            sqrX += 0.5;
            result = new BigInteger(sqrX);
        }
        else
        {
            result = new BigInteger(sqrX, power);
        }
        return result;
    }

    /// <summary>
    /// True when some Sound_ReachMilestone value lies in (old, new]. With milestone 25, going from
    /// 24 to 26 triggers and going from 25 to 26 does not.
    /// </summary>
    public bool IsSoundReachMilestone(int oldNumPost, int newNumPost)
    {
        if (oldNumPost < newNumPost && _intValues.ContainsKey("Sound_ReachMilestone"))
        {
            foreach (var value in _intValues["Sound_ReachMilestone"])
            {
                if (oldNumPost < value && value <= newNumPost)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Chapter 1 sets C2BuffC1, 2 sets C3BuffC2 and 3 sets C4BuffC3; any other id is ignored.
    /// </summary>
    public void SetCurrencyBuff(int chapterId, double value)
    {
        switch (chapterId)
        {
            case 1: C2BuffC1 = value; break;
            case 2: C3BuffC2 = value; break;
            case 3: C4BuffC3 = value; break;
        }
    }
}
