// Stand-in for the ScottGarland.BigInteger library class: a serializable whole number of any size,
// with the members the game's scripts call. The arithmetic is handed on to
// System.Numerics.BigInteger.
using System;
using System.Globalization;
using SN = System.Numerics.BigInteger;

namespace ScottGarland
{
    [Serializable]
    public class BigInteger
    {
        private readonly SN value;

        private BigInteger(SN v) { value = v; }

        /// <summary>The whole part of d (the fraction is cut off).</summary>
        public BigInteger(double d) { value = new SN(d); }

        /// <summary>Decimal digits with an optional leading sign.</summary>
        public BigInteger(string s) { value = SN.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture); }

        /// <summary>The whole part of mantissa * 10^power, taking the mantissa's shortest decimal form.</summary>
        public BigInteger(double mantissa, int power)
        {
            string[] s = mantissa.ToString("R", CultureInfo.InvariantCulture).Split('E');
            int point = s[0].IndexOf('.');
            int exp = power + (s.Length > 1 ? int.Parse(s[1], CultureInfo.InvariantCulture) : 0) - (point < 0 ? 0 : s[0].Length - point - 1);
            SN digits = SN.Parse(s[0].Replace(".", ""), CultureInfo.InvariantCulture);
            value = exp >= 0 ? digits * SN.Pow(10, exp) : digits / SN.Pow(10, -exp);
        }

        public static implicit operator BigInteger(int v) { return new BigInteger(new SN(v)); }
        public static implicit operator BigInteger(long v) { return new BigInteger(new SN(v)); }
        public static implicit operator BigInteger(double v) { return new BigInteger(v); }

        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.value + b.value); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.value - b.value); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.value * b.value); }
        public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(a.value / b.value); }

        public static bool operator ==(BigInteger a, BigInteger b) { return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b)); }
        public static bool operator !=(BigInteger a, BigInteger b) { return !(a == b); }
        public static bool operator <(BigInteger a, BigInteger b) { return a.value < b.value; }
        public static bool operator >(BigInteger a, BigInteger b) { return a.value > b.value; }
        public static bool operator <=(BigInteger a, BigInteger b) { return a.value <= b.value; }
        public static bool operator >=(BigInteger a, BigInteger b) { return a.value >= b.value; }

        public BigInteger Pow(int exponent) { return new BigInteger(SN.Pow(value, exponent)); }

        public static int ToInt32(BigInteger a) { return (int)a.value; }

        /// <summary>
        /// {mantissa, power} with a == mantissa * 10^power and 1 <= |mantissa| < 10; {0, 0} for zero.
        /// </summary>
        public static double[] ToDoubleWithPower(BigInteger a)
        {
            if (a.value.IsZero)
                return new double[] { 0, 0 };
            string s = SN.Abs(a.value).ToString(CultureInfo.InvariantCulture);
            string d = s.Length > 18 ? s.Substring(0, 18) : s;
            double mantissa = double.Parse(d + "E-" + (d.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture);
            int power = s.Length - 1;
            if (mantissa >= 10)
            {
                mantissa /= 10;
                power++;
            }
            return new double[] { a.value.Sign * mantissa, power };
        }

        public override bool Equals(object obj)
        {
            BigInteger other = obj as BigInteger;
            return !ReferenceEquals(other, null) && value == other.value;
        }

        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
    }
}
