/*
 * Runs one JPK export end to end on fixed in-memory data and prints the resulting JpkFa4 JPK
 * object as XML. An AutoMapper configuration is built from the profiles in the export handler's
 * assembly. That mapper is shared by the invoice factory and the export handler. The invoice query
 * handler wraps the invoice repository and that factory, and the export handler takes it together
 * with the head-office repository. One query for 1–31 March 2024 in currency id 1 is handled, and
 * the returned object is serialized to standard output.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using AutoMapper;
using DalraRo.Integracje.Exports.Accounting.Jpk.Factories;
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using SelroTro.Ogolne.Integracje.Accounting.Jpk;
using JPK = DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa4.JPK;

// A caller's part: the mapper from the library's profiles, and repositories. These in-memory ones
// stand where a caller's database would.
var mapper = new MapperConfiguration(cfg => cfg.AddMaps(typeof(JpkFaExportQueryHandler_v4).Assembly)).CreateMapper();
// The factory here and the export handler below get the same mapper instance, so both work from
// one configuration.
var invoiceHandler = new JpkInvoiceQueryHandler(new InvoiceRepository(), new FakturaJpkFactory(mapper));
var handler = new JpkFaExportQueryHandler_v4(new MainBranchRepository(), invoiceHandler, mapper);

// The in-memory repositories ignore the dates and currency id they receive and return the same
// data for any query.
JPK jpk = handler.Handle(new ExportJpkFaQuery
{
    DateFrom = new DateTime(2024, 3, 1),
    DateTo = new DateTime(2024, 3, 31),
    CurrencyId = 1,
    CurrencySymbol = "PLN"
});
new XmlSerializer(typeof(JPK)).Serialize(Console.Out, jpk);
// Serialize stops right after the closing tag, so this ends the output line.
Console.WriteLine();

class MainBranchRepository : IMainBranchRepository
{
    /// <summary>
    /// Each call builds a new object. The NIP stays as formatted text with a prefix and dashes, and
    /// Regon and NrLokalu stay null.
    /// </summary>
    public DaneCentraliDto Query() => new DaneCentraliDto
    {
        KodUrzedu = "1435",
        PelnaNazwa = "Hurtownia Części Sp. z o.o.",
        Nip = "PL 526-000-12-46",
        Email = "biuro@example.com",
        Adres = new AdresCentraliDto
        {
            Wojewodztwo = "mazowieckie", Powiat = "Warszawa", Gmina = "Warszawa", Ulica = "Prosta",
            NrDomu = "1", Miejscowosc = "Warszawa", KodPocztowy = "00-838", Poczta = "Warszawa"
        }
    };
}

/// <summary>
/// Supplies two invoice headers, a sale and its correction, plus three rows tied to them by
/// faktura_id and numer_faktury.
/// </summary>
class InvoiceRepository : IJpkInvoiceRepository
{
    /// <summary>
    /// One static instance is shared by both headers, so both invoices point at the same buyer
    /// object.
    /// </summary>
    private static readonly DanePodmiotuDto Buyer = new DanePodmiotuDto
    {
        Nazwa = "Warsztat Kowalski", NIP = "123-456-32-18", Ulica = "Polna 1", KodPocztowy = "00-001",
        Miejscowosc = "Warszawa", KontrahentRodzaj = "K"
    };

    /// <summary>
    /// The second header is the correction: it names the first invoice by number and gives that
    /// invoice's issue date as text.
    /// </summary>
    public IEnumerable<FakturaDto> QueryInvoiceHeaders(DateTime dateFrom, DateTime dateTo, int currencyId) => new[]
    {
        new FakturaDto { Id = 1, NumerFaktury = "FA 12/03/2024", DataWystawienia = new DateTime(2024, 3, 4), Nabywca = Buyer },
        new FakturaDto
        {
            Id = 2, NumerFaktury = "FK 3/03/2024", DataWystawienia = new DateTime(2024, 3, 20), Nabywca = Buyer,
            NrFaKorygowanej = "FA 12/03/2024", DataWystawieniaFaKorygowanej = "2024-03-04", PrzyczynaKorekty = "Z",
            TytulKorekty = "zwrot jednej sztuki"
        }
    };

    /// <summary>
    /// Invoice 1 holds 2 × 50 = 100 net at 23% and 1 × 40 = 40 net at 8%. Invoice 2's single row
    /// has quantity 1 against the corrected quantity 2, at the same price of 50.
    /// </summary>
    public IEnumerable<FakturaWierszDto> QueryInvoiceEntries(DateTime dateFrom, DateTime dateTo, int currencyId) => new[]
    {
        Row(1, "FA 12/03/2024", "Filtr oleju", 2m, 50m, 23m, "23%"),
        Row(1, "FA 12/03/2024", "Poradnik", 1m, 40m, 8m, "8%"),
        Row(2, "FK 3/03/2024", "Filtr oleju", 1m, 50m, 23m, "23%", correctsQuantity: 2m)
    };

    /// <summary>
    /// No historical contractor data is returned for any invoice.
    /// </summary>
    public DanePodmiotuDto QueryContractorHistoricalData(FakturaDto invoice) => null;

    public IEnumerable<int> QueryActiveCurrencyIds(DateTime dateFrom, DateTime dateTo) => new[] { 1 };

    /// <summary>
    /// Passing correctsQuantity marks the row as a correction: pozycja_korygowana_id becomes 10
    /// instead of null, and wiersz_korygowany_ilosc takes that quantity.
    /// wiersz_korygowany_cena_netto is set to the row's own net price in every case. For Row(2, …,
    /// 1m, 50m, …, correctsQuantity: 2m) this gives id 10, corrected quantity 2 and corrected price
    /// 50.
    /// </summary>
    private static FakturaWierszDto Row(long invoiceId, string number, string name, decimal quantity, decimal netPrice,
        decimal percentVat, string rate, decimal? correctsQuantity = null) => new FakturaWierszDto
    {
        faktura_id = invoiceId, numer_faktury = number, nazwa_towaru = name, miara = "szt.", ilosc = quantity,
        cena_netto = netPrice, procent_vat = percentVat, stawka_podatku = rate,
        pozycja_korygowana_id = correctsQuantity.HasValue ? 10 : (long?)null,
        wiersz_korygowany_ilosc = correctsQuantity ?? 0m, wiersz_korygowany_cena_netto = netPrice
    };
}
