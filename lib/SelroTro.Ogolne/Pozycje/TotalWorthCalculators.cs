// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
using System.Linq;

namespace SelroTro.Ogolne.Pozycje
{
    /// <summary>
    /// Net and VAT totals of one rate; gross is not kept, so a caller adds the two.
    /// </summary>
    public class TotalDocumentWorth
    {
        public TotalDocumentWorth(decimal netWorth, decimal vatWorth)
        {
            NetWorth = netWorth;
            VatWorth = vatWorth;
        }

        public decimal NetWorth { get; }

        public decimal VatWorth { get; }
    }

    /// <summary>
    /// Totals of one VAT rate over the lines of a document, from what each line changes.
    /// </summary>
    public interface ICalculateTotalWorth
    {
        TotalDocumentWorth Calculate(decimal percentVat, EntryWorth[] worths);
    }

    /// <summary>
    /// Sums the after-correction net of lines at exactly this rate and takes VAT once from that
    /// sum, so per-line rounding does not pile up: three lines of 0.01 net at 23% give 0.03 and VAT
    /// 0.01, where each line alone would round to 0.00.
    /// </summary>
    public class TotalWorthFromNetWorthCalculator : ICalculateTotalWorth
    {
        public TotalDocumentWorth Calculate(decimal percentVat, EntryWorth[] worths)
        {
            var netWorth = worths.Where(x => x.PercentVat == percentVat).Sum(x => x.NetWorthAfterCorrection);
            return new TotalDocumentWorth(netWorth, EntryCalculatorHelpers.CalculateVatWorthFromNetWorth(netWorth, percentVat));
        }
    }

    /// <summary>
    /// Sums after-correction gross, derives net and leaves VAT as the difference, so net plus VAT
    /// always equals the summed gross: 0.03 at 23% gives net 0.02 and VAT 0.01; no matching lines
    /// give zeros.
    /// </summary>
    public class TotalWorthFromGrossWorthCalculator : ICalculateTotalWorth
    {
        public TotalDocumentWorth Calculate(decimal percentVat, EntryWorth[] worths)
        {
            var grossWorth = worths.Where(x => x.PercentVat == percentVat).Sum(x => x.GrossWorthAfterCorrection);
            var netWorth = EntryCalculatorHelpers.CalculateNetWorthFromGrossWorth(grossWorth, percentVat);
            return new TotalDocumentWorth(netWorth, grossWorth - netWorth);
        }
    }
}
