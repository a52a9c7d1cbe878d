/*
 * Builds Roman numerals by greedily subtracting the largest fitting value, using paired value and
 * symbol tables.
 */
using System.Text;

public static class StringUtils
{
    private static readonly int[] digitsValues = new int[] { 1, 4, 5, 9, 10, 40, 50, 90, 100, 400, 500, 900, 1000 };
    private static readonly string[] romanDigits = new string[] { "I", "IV", "V", "IX", "X", "XL", "L", "XC", "C", "CD", "D", "CM", "M" };

    public static string ArabicToRoman(int number)
    {
        var sb = new StringBuilder();
        while (number > 0)
        {
            // Restarts from the largest value on each pass, so 14 takes X and then IV, giving XIV.
            // Zero or negative input yields an empty string.
            for (var i = digitsValues.Length - 1; i >= 0; i--)
            {
                if (number / digitsValues[i] >= 1)
                {
                    number -= digitsValues[i];
                    sb.Append(romanDigits[i]);
                    break;
                }
            }
        }
        return sb.ToString();
    }
}
