/*
 * Static helpers that schedule and clear local notifications, split doubles into a mantissa and a
 * separate power of ten, zero-pad integers, format seconds as clock text and fetch localized
 * strings. DoublePow2DoubleWithTenPower builds on Double2DoubleWithTenPower and renormalizes
 * through it after each step.
 */
using Assets.SimpleAndroidNotifications;
using System;
using UnityEngine;

public static class CUtils
{
    /// <summary>
    /// Push 1 notification to client
    /// </summary>
    /// <param name="content">content notification</param>
    /// <param name="delaySecond">time delay(second)</param>
    public static void PushLocalNotification(string content, double delaySecond)
    {
        TimeSpan delay = TimeSpan.FromSeconds(delaySecond);
        NotificationManager.SendWithAppIcon(delay, Application.productName,
            content, new Color(1f, 1f, 1f), NotificationIcon.Message);
    }

    /// <summary>
    /// Clear all notification from system
    /// </summary>
    public static void ClearAllNotification()
    {
        NotificationManager.CancelAll();
    }

    /// <summary>
    /// convert Double to Double
    /// </summary>
    /// <param name="input">input</param>
    /// <param name="tenPower">result[1-10]*Math.Pow(10,tenPower)</param>
    /// <returns>[1-10]*Math.Pow(10,tenPower)</returns>
    public static double Double2DoubleWithTenPower(double input, out int tenPower)
    {
        double absInput = Math.Abs(input);
        int countTen = 0;
        // Magnitudes under 10 return unchanged, sign kept, with power 0. Larger ones are divided
        // by 10 until they are at most 10, so 12345 gives 1.2345 with tenPower 4, and -250 gives
        // -2.5 with 2.
        if (absInput < 10)
        {
            absInput = input;
            countTen = 0;
        }
        else
        {
            while (absInput > 10)
            {
                absInput /= 10;
                countTen++;
            }
            absInput = input > 0 ? absInput : -absInput;
        }
        tenPower = countTen;
        return absInput;
    }

    /// <summary>
    /// input ^ pow = A^pow * Math.Pow(10, tenPower)
    /// input = A * Math.Pow(10, tenPowerInput)
    /// tenPower = tenPowerInput * pow
    /// </summary>
    public static double DoublePow2DoubleWithTenPower(double input, int pow, out int tenPower)
    {
        int tenPowerTemp = 0;
        double Atemp = Double2DoubleWithTenPower(input, out tenPowerTemp);

        double output = 1;
        tenPower = tenPowerTemp * pow;
        // Raising in chunks of at most 300 keeps Math.Pow of a mantissa up to 10 within double
        // range, and each partial product is renormalized with its exponent added. For example,
        // 200 squared gives A 2 and tenPower 4, then output 4 with no shift, meaning 4e4.
        while (pow > 0)
        {
            output *= Math.Pow(Atemp, Math.Min(pow, 300));
            pow = Math.Max(pow - 300, 0);
            output = Double2DoubleWithTenPower(output, out tenPowerTemp);
            tenPower += tenPowerTemp;
        }

        return output;
    }

    public static void DoubleBeautyDouble(ref double input, ref int pow)
    {
        // For example, 4567 with pow 2 becomes 4.567 with pow 5, and 0.05 with pow 3 climbs to 5
        // with pow 1; the climb stops once pow reaches 0.
        if (input > 10)
        {
            int countTen = (int)Math.Log10(input);
            input = input / Math.Pow(10, countTen);
            pow += countTen;
        }

        while (input < 1 && (pow > 0))
        {
            input = input * 10;
            pow--;
        }
    }

    public static string StandardizeInt(this int value, int numDigit = 2)
    {
        string standardString = value.ToString();
        
        while(standardString.Length < numDigit)
        {
            standardString = "0" + standardString;
        }

        return standardString;
    }

    public static string TimeToHHMMSS(int second)
    {
        int hour   = second / 3600;
        // For example, 3725 gives 1, 2 and 5, formatted as 01:02:05.
        int minute = (second - hour * 3600) / 60;
        int sec    = ((second - hour * 3600) % 60);
        return StandardizeInt(hour) + ":" + StandardizeInt(minute) + ":" + StandardizeInt(sec);
    }

    #region BUSSINESS

    public static string GetTextByID(string id)
    {
        TextManager textManager = SystemController.instance.GetTextManager();
        return textManager.GetText(id).ToString(textManager.currentLanguage);
    }
    #endregion
}
