// The game's arithmetic on whole numbers held as digit strings (hearts, prices, counts), on BigInteger.
using System.Globalization;
using System.Numerics;

public static class StringMath
{
    static BigInteger Parse(string value)
    {
        return string.IsNullOrEmpty(value) ? BigInteger.Zero : BigInteger.Parse(value, CultureInfo.InvariantCulture);
    }

    public static string AddNumString(string a, string b)
    {
        return (Parse(a) + Parse(b)).ToString();
    }

    public static string Add(string a, string b)
    {
        return AddNumString(a, b);
    }

    public static string SubNumString(string a, string b)
    {
        return (Parse(a) - Parse(b)).ToString();
    }

    // Whole-number division, the remainder dropped.
    public static string Dev(string a, string b)
    {
        return BigInteger.Divide(Parse(a), Parse(b)).ToString();
    }

    public static string MulNumString(string a, int b)
    {
        return (Parse(a) * b).ToString();
    }

    public static string MulNumString(string a, double b)
    {
        return MulNumString(a, b, false);
    }

    public static string MulNumString(string a, int b, bool round)
    {
        return MulNumString(a, b);
    }

    public static string MulNumString(string a, float b, bool round)
    {
        return Mul(Parse(a), b.ToString("R", CultureInfo.InvariantCulture), round);
    }

    // round: the fraction of the product is rounded to the nearest whole number instead of dropped.
    public static string MulNumString(string a, double b, bool round)
    {
        return Mul(Parse(a), b.ToString("R", CultureInfo.InvariantCulture), round);
    }

    // Multiplies by a number written in decimal ("1.21", "2E+30"), so 100 * 1.1 is 110 exactly.
    static string Mul(BigInteger a, string factor, bool round)
    {
        int exponent = 0;
        int e = factor.IndexOfAny(new[] { 'E', 'e' });
        if (e >= 0)
        {
            exponent = int.Parse(factor.Substring(e + 1), CultureInfo.InvariantCulture);
            factor = factor.Substring(0, e);
        }
        int point = factor.IndexOf('.');
        if (point >= 0)
        {
            exponent -= factor.Length - point - 1;
            factor = factor.Remove(point, 1);
        }
        BigInteger product = a * BigInteger.Parse(factor, CultureInfo.InvariantCulture);
        if (exponent >= 0)
        {
            return (product * BigInteger.Pow(10, exponent)).ToString();
        }
        BigInteger divisor = BigInteger.Pow(10, -exponent);
        BigInteger remainder;
        BigInteger whole = BigInteger.DivRem(product, divisor, out remainder);
        if (round && BigInteger.Abs(remainder) * 2 >= divisor)
        {
            whole += product.Sign;
        }
        return whole.ToString();
    }

    // a >= b: a price equal to what is held can be paid, a count equal to the target is reached.
    public static bool isBiggerHigh(string a, string b)
    {
        return Parse(a) >= Parse(b);
    }

    public static bool isBiggerEqual(string a, string b)
    {
        return Parse(a) >= Parse(b);
    }
}
