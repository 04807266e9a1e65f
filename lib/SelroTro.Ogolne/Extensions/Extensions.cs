// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
using SelroTro.Ogolne.Consts;
using SelroTro.Ogolne.Pozycje;

namespace SelroTro.Ogolne.Extensions
{
    public static class DecimalExtensions
    {
        public static decimal ApplyExchangeRate(this decimal amount, decimal exchangeRate)
        {
            return amount * exchangeRate;
        }

        public static decimal RoundAmount(this decimal amount)
        {
            return EntryCalculatorHelpers.Round(amount);
        }
    }

    public static class StringExtensions
    {
        public static bool IsNotEmpty(this string text)
        {
            return !string.IsNullOrEmpty(text);
        }
    }

    public static class ContractorTypeExtensions
    {
        /// <summary>
        /// True when the code is the type's one-letter code, e.g. "P" for Private.
        /// </summary>
        public static bool EqualsString(this ContractorType contractorType, string code)
        {
            return ((char)contractorType).ToString() == code;
        }
    }

    public static class BoolExtensions
    {
        /// <summary>
        /// The database flag: "T" for true, "N" for false.
        /// </summary>
        public static string ToDbBool(this bool value)
        {
            return value ? "T" : "N";
        }
    }
}
