// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
namespace SelroTro.Ogolne.Pozycje
{
    /// <summary>
    /// Works out the net and VAT worth of a line from its unit price and quantity.
    /// </summary>
    public interface ICalculateEntryWorth
    {
        void Calculate(EntryUnitPrice unitPrice, decimal quantity, out decimal netWorth, out decimal vatWorth);
    }

    /// <summary>
    /// Net from the net price, VAT from the net.
    /// </summary>
    public class EntryWorthFromNetPriceCalculator : ICalculateEntryWorth
    {
        public void Calculate(EntryUnitPrice unitPrice, decimal quantity, out decimal netWorth, out decimal vatWorth)
        {
            netWorth = EntryCalculatorHelpers.Round(unitPrice.NetPriceAfterSkonto * quantity);
            vatWorth = EntryCalculatorHelpers.CalculateVatWorthFromNetWorth(netWorth, unitPrice.PercentVat);
        }
    }

    /// <summary>
    /// Gross from the gross price, net from the gross, VAT as the difference.
    /// </summary>
    public class EntryWorthFromGrossPriceCalculator : ICalculateEntryWorth
    {
        public void Calculate(EntryUnitPrice unitPrice, decimal quantity, out decimal netWorth, out decimal vatWorth)
        {
            var grossWorth = EntryCalculatorHelpers.Round(unitPrice.GrossPriceAfterSkonto * quantity);
            netWorth = EntryCalculatorHelpers.CalculateNetWorthFromGrossWorth(grossWorth, unitPrice.PercentVat);
            vatWorth = grossWorth - netWorth;
        }
    }
}
