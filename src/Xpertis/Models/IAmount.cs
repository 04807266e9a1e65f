/*
 * Read-only view of net, VAT rate, VAT, gross and currency symbol, plus a parameterless Invert
 * method.
 */
namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public interface IAmount
    {
        decimal NetWorth { get; }
        decimal PercentVat { get; }
        decimal GrossWorth { get; }
        decimal VatWorth { get; }
        string CurrencySymbol { get; }
        void Invert();
    }
}
