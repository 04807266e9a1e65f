// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
using System;

namespace SelroTro.Ogolne.Pozycje
{
    /// <summary>
    /// Amounts are rounded to two places, halves away from zero.
    /// </summary>
    public static class EntryCalculatorHelpers
    {
        public static decimal CalculateNetWorth(decimal netUnitPrice, decimal quantity, decimal exchangeRate)
        {
            return Round(netUnitPrice * exchangeRate * quantity);
        }

        public static decimal CalculateVatWorthFromNetWorth(decimal netWorth, decimal percentVat)
        {
            return Round(netWorth * percentVat / 100m);
        }

        public static decimal CalculateNetWorthFromGrossWorth(decimal grossWorth, decimal percentVat)
        {
            return Round(grossWorth * 100m / (100m + percentVat));
        }

        internal static decimal Round(decimal amount)
        {
            return Math.Round(amount, 2, MidpointRounding.AwayFromZero);
        }
    }
}
