// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
namespace SelroTro.Ogolne.Pozycje
{
    /// <summary>
    /// The unit price of a line after its discount (skonto, in percent).
    /// </summary>
    public class EntryUnitPrice
    {
        public EntryUnitPrice(decimal netPrice, decimal percentVat, decimal skonto)
        {
            PercentVat = percentVat;
            Skonto = skonto;
            NetPriceAfterSkonto = EntryCalculatorHelpers.Round(netPrice * (100m - skonto) / 100m);
            GrossPriceAfterSkonto = EntryCalculatorHelpers.Round(NetPriceAfterSkonto * (100m + percentVat) / 100m);
        }

        public decimal PercentVat { get; }

        public decimal Skonto { get; }

        public decimal NetPriceAfterSkonto { get; }

        public decimal GrossPriceAfterSkonto { get; }
    }
}
