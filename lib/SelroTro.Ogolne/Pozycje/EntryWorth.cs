// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
namespace SelroTro.Ogolne.Pozycje
{
    /// <summary>
    /// Net, VAT and gross worth of a line; a correcting line also holds the worth it corrects, and
    /// the after-correction values are what the correction changes.
    /// </summary>
    public class EntryWorth
    {
        public EntryWorth(EntryUnitPrice unitPrice, decimal quantity, ICalculateEntryWorth calculator)
        {
            PercentVat = unitPrice.PercentVat;
            calculator.Calculate(unitPrice, quantity, out var netWorth, out var vatWorth);
            NetWorth = netWorth;
            VatWorth = vatWorth;
        }

        public decimal NetWorth { get; }

        public decimal VatWorth { get; }

        public decimal GrossWorth => NetWorth + VatWorth;

        public decimal PercentVat { get; }

        public EntryWorth CorrectedEntry { get; set; }

        public decimal NetWorthAfterCorrection => NetWorth - (CorrectedEntry?.NetWorth ?? 0m);

        public decimal VatWorthAfterCorrection => VatWorth - (CorrectedEntry?.VatWorth ?? 0m);

        public decimal GrossWorthAfterCorrection => GrossWorth - (CorrectedEntry?.GrossWorth ?? 0m);
    }
}
