// Replacement for the maker's SelroTro.Ogolne library, which no registry serves.
using System;

namespace SelroTro.Ogolne.Integracje.Accounting.Xpertis.Dto
{
    /// <summary>
    /// A document header; flags are "T" or "N".
    /// </summary>
    public class XpertisDokumentNaglowekDto
    {
        /// <summary>
        /// Plain row shapes returned by IXpertisDtoRepository: document headers, aggregated
        /// document entries, cash reports and cash documents, with no behavior of their own.
        /// </summary>
        public int id { get; set; }
        public int filia_id { get; set; }
        public string numer { get; set; }
        /// <summary>
        /// These flags hold T or N, as ToDbBool produces them, so compare them with true.ToDbBool()
        /// rather than with a bool.
        /// </summary>
        public string czy_platnosc_gotowka { get; set; }
        public string czy_platnosc_karta { get; set; }
        public string czy_skonto { get; set; }
        public string kontrahent_fiks { get; set; }
        public string symbol_waluty { get; set; }
        public string nr_fakt_dostawcy { get; set; }
        public string numer_dokumentu_korygowanego { get; set; }
        /// <summary>
        /// A one-letter code from ContractorType's char values. EqualsString takes a string, so
        /// turn this char into one, or cast it to ContractorType, before comparing.
        /// </summary>
        public char kontrahent_rodzaj { get; set; }
        public DateTime data_transakcji { get; set; }
        public DateTime data_wystawienia { get; set; }
        public DateTime termin_platnosci { get; set; }
        /// <summary>
        /// ApplyExchangeRate multiplies by this rate, so 100.00 at a kurs of 4.25 gives 425.00
        /// before RoundAmount is applied.
        /// </summary>
        public decimal kurs { get; set; }
        public decimal wartosc_netto { get; set; }
        public decimal wartosc_vat { get; set; }
        public decimal wartosc_netto_waluta_domyslna { get; set; }
        public decimal wartosc_vat_waluta_domyslna { get; set; }
    }

    public class XpertisDokumentPozycjaDto
    {
        public int filia_id { get; set; }
        public string numer_faktury { get; set; }
        public string sposob_przeliczania { get; set; }
        public string symbol_waluty { get; set; }
        public string czy_platnosc_karta { get; set; }
        public string nr_fakt_dostawcy { get; set; }
        public DateTime data_wystawienia { get; set; }
        public decimal kurs { get; set; }
        /// <summary>
        /// Gross, net and VAT percent are separate fields, and nothing here derives one from the
        /// others.
        /// </summary>
        public decimal wartosc_brutto { get; set; }
        public decimal wartosc_netto { get; set; }
        public decimal procent_vat { get; set; }
    }

    public class XpertisRaportKasowyDto
    {
        public int id { get; set; }
        public int kasa_id { get; set; }
        public string numer_raportu_kasowego { get; set; }
        public DateTime data_otwarcia { get; set; }
        public DateTime data_zamkniecia { get; set; }
    }

    public class XpertisDokumentKasowyDto
    {
        /// <summary>
        /// Shares numer_raportu_kasowego and kasa_id with XpertisRaportKasowyDto, and these are the
        /// only fields the two types have in common.
        /// </summary>
        public string numer_raportu_kasowego { get; set; }
        public string numer_dokumentu_kasowego { get; set; }
        public string numer_dokumentu_sprzedazy { get; set; }
        public string kontrahent_fiks { get; set; }
        public string opis { get; set; }
        public DateTime data_wystawienia_dok_sprzedazy { get; set; }
        public int kasa_id { get; set; }
        public int filia_id { get; set; }
        public decimal wartosc { get; set; }
    }
}
