// Replacement for the maker's JPK definitions library, which no registry serves.
using System;

namespace DalraRo.Integrations.Jpk.Definitions.Dto
{
    /// <summary>
    /// Head-office data: identity fields plus a nested address.
    /// </summary>
    public class DaneCentraliDto
    {
        public string KodUrzedu { get; set; }
        public string PelnaNazwa { get; set; }
        /// <summary>
        /// Kept as free text; the example stores it with a country prefix and dashes.
        /// </summary>
        public string Nip { get; set; }
        public string Regon { get; set; }
        public string Email { get; set; }
        public AdresCentraliDto Adres { get; set; }
    }

    /// <summary>
    /// Property names match the JpkFa2 TAdresPolski one for one.
    /// </summary>
    public class AdresCentraliDto
    {
        public string Wojewodztwo { get; set; }
        public string Powiat { get; set; }
        public string Gmina { get; set; }
        public string Ulica { get; set; }
        public string NrDomu { get; set; }
        public string NrLokalu { get; set; }
        public string Miejscowosc { get; set; }
        public string KodPocztowy { get; set; }
        public string Poczta { get; set; }
    }

    /// <summary>
    /// Contractor data used as the invoice buyer.
    /// </summary>
    public class DanePodmiotuDto
    {
        public string Nazwa { get; set; }
        public string NIP { get; set; }
        public string Ulica { get; set; }
        public string KodPocztowy { get; set; }
        public string Miejscowosc { get; set; }
        /// <summary>
        /// The example leaves Panstwo null.
        /// </summary>
        public string Panstwo { get; set; }
        /// <summary>
        /// The one-letter contractor kind code.
        /// </summary>
        public string KontrahentRodzaj { get; set; }
    }

    /// <summary>
    /// Invoice header. The four correction fields, PrzyczynaKorekty through TytulKorekty, are set
    /// only on correcting invoices in the example.
    /// </summary>
    public class FakturaDto
    {
        public long Id { get; set; }
        public DateTime DataWystawienia { get; set; }
        public string NumerFaktury { get; set; }
        public string KodSprzedazy { get; set; }
        /// <summary>
        /// "G…" sums the invoice from gross, anything else from net.
        /// </summary>
        public string SposobPodsumowania { get; set; }
        public string PrzyczynaKorekty { get; set; }
        public string NrFaKorygowanej { get; set; }
        /// <summary>
        /// Held as a string, not a DateTime; the example writes it as yyyy-MM-dd.
        /// </summary>
        public string DataWystawieniaFaKorygowanej { get; set; }
        public string TytulKorekty { get; set; }
        public DanePodmiotuDto Nabywca { get; set; }
        /// <summary>
        /// The example leaves this null and returns rows through a separate repository query
        /// instead.
        /// </summary>
        public FakturaWierszDto[] Wiersze { get; set; }
    }

    /// <summary>
    /// Invoice row with snake_case names. faktura_id and numer_faktury are its only links to a
    /// header.
    /// </summary>
    public class FakturaWierszDto
    {
        public long faktura_id { get; set; }
        /// <summary>
        /// Null for an ordinary row and set on a row that corrects another one.
        /// </summary>
        public long? pozycja_korygowana_id { get; set; }
        public string numer_faktury { get; set; }
        public string nazwa_towaru { get; set; }
        public string miara { get; set; }
        public string stawka_podatku { get; set; }
        public string sposob_przeliczania { get; set; }
        public string kod_gtu { get; set; }
        /// <summary>
        /// ilosc multiplied by cena_netto gives the row's net value, for example 2 × 50 = 100.
        /// </summary>
        public decimal ilosc { get; set; }
        public decimal cena_netto { get; set; }
        /// <summary>
        /// Holds the percentage as a whole number, 23 for 23%, while stawka_podatku carries the
        /// same rate as text such as "23%".
        /// </summary>
        public decimal procent_vat { get; set; }
        /// <summary>
        /// None of the example rows set skonto, so it is 0 there.
        /// </summary>
        public decimal skonto { get; set; }
        /// <summary>
        /// These three hold the values of the row being corrected. The example correction carries
        /// quantity 2 and price 50 from the original row.
        /// </summary>
        public decimal wiersz_korygowany_ilosc { get; set; }
        public decimal wiersz_korygowany_cena_netto { get; set; }
        public decimal wiersz_korygowany_skonto { get; set; }
    }

    /// <summary>
    /// Order header with totals already summed into Netto and Vat, and separate issue and invoice
    /// dates.
    /// </summary>
    public class ZamowienieDto
    {
        public long Id { get; set; }
        public DateTime DataWystawienia { get; set; }
        public DateTime DataFaktury { get; set; }
        public string NumerFaktury { get; set; }
        public decimal Netto { get; set; }
        public decimal Vat { get; set; }
        public DanePodmiotuDto Nabywca { get; set; }
    }

    /// <summary>
    /// Depot document header whose net worth comes with its own exchange rate.
    /// </summary>
    public class DepotDocumentDto
    {
        public string Number { get; set; }
        public string InvoiceNumber { get; set; }
        public string Contractor { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime InvoiceDate { get; set; }
        public decimal NetWorth { get; set; }
        public decimal ExchangeRate { get; set; }
    }

    /// <summary>
    /// DocumentNumber is the only field that can tie an entry to a DepotDocumentDto.
    /// </summary>
    public class DepotDocumentEntryDto
    {
        public string DocumentNumber { get; set; }
        public string EntryTitle { get; set; }
        public string Unit { get; set; }
        public decimal Quantity { get; set; }
        public decimal NetUnitPrice { get; set; }
        public decimal ExchangeRate { get; set; }
    }

    /// <summary>
    /// Flattened release entry: its document, sale document and line data sit on one object.
    /// </summary>
    public class DepotReleaseDocumentEntryDto
    {
        public string DocumentNumber { get; set; }
        public string SaleDocumentNumber { get; set; }
        public string Contractor { get; set; }
        public string EntryTitle { get; set; }
        public string Unit { get; set; }
        public DateTime ReleaseDate { get; set; }
        public DateTime SaleDocumentDate { get; set; }
        /// <summary>
        /// The document types are single chars, so an unset one reads as '\0'.
        /// </summary>
        public char DepotDocumentType { get; set; }
        public char SaleDocumentType { get; set; }
        public decimal Quantity { get; set; }
        public decimal NetUnitPrice { get; set; }
        public decimal ExchangeRate { get; set; }
    }
}
