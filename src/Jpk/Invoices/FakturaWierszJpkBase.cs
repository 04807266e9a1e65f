/*
 * Shared invoice-row fields, with two flags that split zero-VAT rows by their rate text.
 */
namespace DalraRo.Integracje.Exports.Accounting.Jpk.Invoices
{
    using SelroTro.Ogolne.Pozycje;

    public class FakturaWierszJpkBase
    {
        private const string Stawka0Procent = "0%";

        public long IdFaktury { get; set; }

        public string NumerFaktury { get; set; }

        public EntryQuantity Quantity { get; set; }

        public EntryUnitPrice EntryUnitPrice { get; set; }

        public EntryWorth EntryWorth { get; set; }

        public string StawkaPodatku { get; set; }

        /// <summary>
        /// Both flags need PercentVat 0; the "0%" text marks zero-rate, any other text marks
        /// exempt. StawkaPodatku is only read when PercentVat is 0, and a null there throws.
        /// </summary>
        public bool IsStawkaZero => EntryWorth.PercentVat == 0 && StawkaPodatku.Equals(Stawka0Procent);

        public bool IsSprzedazZwolniona => EntryWorth.PercentVat == 0 && !StawkaPodatku.Equals(Stawka0Procent);
    }
}
