// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
namespace SelroTro.Ogolne.Abstractions.Slowniki
{
    /// <summary>
    /// Handed in by the caller.
    /// </summary>
    public interface ICurrencyRepository
    {
        CurrencyDto QueryDefaultCurrency();
    }

    public class CurrencyDto
    {
        public string Symbol { get; set; }
    }
}
