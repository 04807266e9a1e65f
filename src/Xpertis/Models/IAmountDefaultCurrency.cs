/*
 * Extends IAmount with an exchange rate and the net, VAT and gross amounts in the default
 * currency.
 */
namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public interface IAmountDefaultCurrency : IAmount
    {
        decimal ExchangeRate { get; }
        decimal DefaultCurrencyNetWorth { get; }
        decimal DefaultCurrencyVatWorth { get; }
        decimal DefaultCurrencyGrossWorth { get; }
    }
}
