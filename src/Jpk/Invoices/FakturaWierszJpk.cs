/*
 * Invoice row for the export, adding product name, unit, discount amount and goods code.
 */
namespace DalraRo.Integracje.Exports.Accounting.Jpk.Invoices
{
    public class FakturaWierszJpk : FakturaWierszJpkBase
    {
        public string NazwaTowaru { get; set; }
        public string Miara { get; set; }
        public decimal KwotaRabatu { get; set; }
        public string KodGTU { get; set; }
    }
}
