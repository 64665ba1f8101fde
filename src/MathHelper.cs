using UnityEngine;
using System;

/// <summary>
/// Static helpers for showing numbers: rounding down to round steps, shortening large values with
/// suffixes, and parsing text leniently.
/// </summary>
public class MathHelper : MonoBehaviour
{
    static string alpha = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    static string preAlpha = "kMBT";

    public static double BeautifyNumbers(double number)
    {
        number = Math.Truncate(number);
        if (number < 100)
            return number;
        // n is the digit count minus two, and the step is 5n but at least 5. Example: 253 has n =
        // 1 and step 5, giving 250.
        int n = (int)Math.Log10(number) - 1;
        int add = 5 * n;

        if (add < 5)
            add = 5;
        return RoundTo(number, add);
    }

    public static string DoubleToBeautyText(double number)
    {
        if (number >= double.MaxValue)
            return "max";

        string text = string.Empty;
        // dm is the digit count and tr the number of thousand groups. Example: 1234567 has dm 7
        // and tr 2, so n is 1.234567, the text is "1.23", tr becomes 1, and the result is "1.23M".
        int dm = (int)Math.Log10(number) + 1;
        int tr = dm / 3;
        if (tr >= 1)
        {
            double n = number / Math.Pow(1000, tr);

            // For numbers like 999, tr drops to 0 and then to -1 below, so the plain number is
            // shown.
            if (n < 1)
            {
                tr--;
                n *= 1000;
            }
            text = Math.Round(n, 2).ToString();
            tr--;

            if (tr >= 0)
            {
                // Suffixes are k, M, B and T, then two letters: tr 4 gives "AA", 5 gives "AB" and
                // 30 gives "BA".
                if (tr < 4)
                {
                    text += preAlpha[tr];
                }
                else
                {
                    int first = ((tr - 4) / alpha.Length);
                    int second = tr - 4 - first * alpha.Length;
                    text += alpha[first].ToString() + alpha[second];
                }
            }
            else
                text = number.ToString();
        }
        else
            text = number.ToString();
        return text;
    }

    public static double RoundTo(double value, int roundTo)
    {
        return Math.Floor(value / roundTo) * roundTo;
    }

    public static double StringToDouble(string str)
    {
        double ret = 0;
        try
        {
            ret = Convert.ToDouble(str);
        }
        catch (FormatException)
        {
            ret = 0;
        }
        return ret;
    }
}
