/*
 * Holds one generator's balance row and prices posts on a geometric curve, where post n costs
 * CostBase × RateGrowth^n, optionally reduced by a sale percent. GetCostNextPost prices one post,
 * and GetCostNewPost sums a run with the geometric series formula. GetMaxPostCanBuy inverts that
 * sum to count affordable posts. Each method switches to a mantissa/base-ten-exponent form once
 * values reach 10^300.
 */
using System;
using UnityEngine;
using ScottGarland;

public class GeneratorInfo
{
    public GeneratorInfo(string[] lineData)
    {
        IsLoaded = false;
        // Rows with fewer than 10 columns leave IsLoaded false, and ChapterInfo then drops them.
        if (lineData.Length < 10)
            return;

        int colIdx = 0;

        // Columns are read in fixed order 0–9; a bad number makes Convert throw.
        ID = Convert.ToInt32(lineData[colIdx++].Trim());
        GenType = Convert.ToInt32(lineData[colIdx++].Trim());
        TextIdName = lineData[colIdx++].Trim();
        CostId = CurrencyInfo.GetCurrencyType(lineData[colIdx++].Trim());
        CostBase = Convert.ToDouble(lineData[colIdx++].Trim());
        RateGrowth = Convert.ToDouble(lineData[colIdx++].Trim());
        BaseTime = Convert.ToDouble(lineData[colIdx++].Trim());
        RevenueBase = Convert.ToDouble(lineData[colIdx++].Trim());
        Subject = lineData[colIdx++].Trim();
        Content = lineData[colIdx].Trim();

        IsLoaded = true;
    }

    public int ID { get; private set; }
    public int GenType { get; private set; }
    public string TextIdName { get; private set; }
    public CurrencyType CostId { get; private set; }
    public double CostBase { get; private set; }
    public double RateGrowth { get; private set; }
    public double BaseTime { get; private set; }
    public double RevenueBase { get; private set; }
    public string Subject { get; private set; }
    public string Content { get; private set; }
    public bool IsLoaded { get; private set; }

    public BigInteger GetCostNextPost(int curNumPost, double saleOffPercent)
    {
        BigInteger result = 0;
        if (curNumPost > 0)
        {
            int outPower = 0;
            // The power comes back as a double plus a base-ten exponent in outPower. Example:
            // CostBase 4, RateGrowth 1.07, one post owned, split as 1.07 and 0. The cost is 4.28,
            // or 3.852 with a 10% sale, which rounds to 4.
            double cost = CUtils.DoublePow2DoubleWithTenPower(RateGrowth, curNumPost, out outPower);
            cost *= CostBase;
            if (saleOffPercent > 0)
                cost *= (1 - 0.01 * saleOffPercent);
            if (outPower < 300)
            {
                cost *= Math.Pow(10, outPower);
                result = new BigInteger(cost + 0.5);
            }
            else
            {
                result = new BigInteger(cost, outPower);
            }

        }
        else
        {
            // With no posts owned the cost is CostBase rounded, and the sale percent is not
            // applied on this path.
            result = (BigInteger)(long)(CostBase + 0.5);
        }

        return result;
    }

    public BigInteger GetCostNewPost(int curNumPost, int numNewPost, double saleOffPercent)
    {
        BigInteger result = 0;
        if (numNewPost == 1)
        {
            result = GetCostNextPost(curNumPost, saleOffPercent);
        }
        else
        {
            int outPower = 0;
            int outPower2 = 0;
            double newCost = CUtils.DoublePow2DoubleWithTenPower(RateGrowth, curNumPost, out outPower);
            BigInteger curCost = new BigInteger(newCost, outPower);
            newCost = CUtils.DoublePow2DoubleWithTenPower(RateGrowth, curNumPost + numNewPost, out outPower2);
            if (outPower < 300
                && outPower2 < 300)
            {
                double c1 = Math.Pow(RateGrowth, curNumPost);
                double c2 = Math.Pow(RateGrowth, curNumPost + numNewPost);
                // Geometric sum of posts curNumPost through curNumPost+numNewPost−1. CostBase 10,
                // RateGrowth 2, buying 3 from 0: 10 × (1 − 8)/(1 − 2) = 70 = 10 + 20 + 40.
                newCost = CostBase * (c1 - c2) / (1.0 - RateGrowth);
                // apply sale off %
                if (saleOffPercent > 0)
                    newCost *= (1 - 0.01 * saleOffPercent);
                result = new BigInteger(newCost + 0.5);
            }
            else
            {
                BigInteger powCost = new BigInteger(newCost, outPower2);
                // For RateGrowth above 1 this difference is negative. Dividing by 1 − RateGrowth,
                // also negative, makes the cost positive.
                BigInteger total = curCost - powCost;
                double[] doubles = BigInteger.ToDoubleWithPower(total);
                newCost = doubles[0];
                outPower = (int)doubles[1];
                newCost = CostBase * newCost / (1.0 - RateGrowth);
                // apply sale off %
                if (saleOffPercent > 0)
                    newCost *= (1 - 0.01 * saleOffPercent);
                if (outPower < 300)
                {
                    newCost *= Math.Pow(10, outPower);
                    result = new BigInteger(newCost + 0.5);
                }
                else
                {
                    result = new BigInteger(newCost, outPower);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns 0 when even the next post is unaffordable and 1 on an exact match before doing any
    /// logarithms.
    /// </summary>
    public int GetMaxPostCanBuy(int curNumPost, BigInteger currencyValue, double saleOffPercent)
    {
        BigInteger nextCost = GetCostNextPost(curNumPost, saleOffPercent);
        // Currency is too small, cant buy any post.
        if (currencyValue < nextCost)
            return 0;

        // Currency is equal with nextCost.
        // => return 1.
        if (currencyValue == nextCost)
            return 1;

        int numNewPost = 0;
        int outPower = 0;
        double currentCost = CUtils.DoublePow2DoubleWithTenPower(RateGrowth, curNumPost, out outPower);
        double[] currencies = BigInteger.ToDoubleWithPower(currencyValue);
        double realCost = CostBase * (1 - 0.01 * saleOffPercent);
        // Solves the GetCostNewPost sum for the count: RateGrowth^(n+k) = RateGrowth^n − money ×
        // (1 − RateGrowth)/cost, then truncates k. Example: CostBase 10, RateGrowth 2, none owned,
        // money split as 7.5 and 1. Then npX = −7.5, log2(1 + 7.5) ≈ 3.09, so 3 posts.
        double npX = (currencies[0] * (1.0 - RateGrowth)) / (realCost);
        if (outPower < 300
            && currencies[1] < 300)
        {
            currentCost = Math.Pow(RateGrowth, curNumPost);
            npX *= Math.Pow(10, (int)(currencies[1]));
            numNewPost = (int)(Math.Log(currentCost - npX, RateGrowth) - curNumPost);
        }
        else
        {
            npX = (currencies[0] * (1.0 - RateGrowth)) / (realCost);
            int fixedPower = Math.Min(outPower, (int)currencies[1]);
            npX *= Math.Pow(10, (int)currencies[1] - fixedPower);
            currentCost *= Math.Pow(10, outPower - fixedPower);
            // Both terms are scaled down by 10^fixedPower so they fit a double. Adding fixedPower
            // × log base RateGrowth of 10 restores that scale inside the logarithm.
            npX = Math.Log(currentCost - npX, RateGrowth) + fixedPower * Math.Log(10, RateGrowth) - curNumPost;
            numNewPost = (int)npX;
        }

        return numNewPost;
    }
}
