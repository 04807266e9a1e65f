/*
 * Supplies the export tests with what the handlers need from outside: an AutoMapper mapper built
 * from the library's profiles, in-memory repositories, and helpers that serialize a result to XML
 * and read amounts from it. Every query method ignores its dates, currency or depot arguments, so
 * a test controls the output only through the lists, arrays and dictionaries it fills.
 * InvoiceRepository is built by chaining Invoice and Row calls, and their order matters because a
 * row copies its invoice's number when it is added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using AutoMapper;
using DalraRo.Integracje.Exports.Accounting.Jpk.Profiles;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integrations.Jpk.Definitions.Queries;
using SelroTro.Ogolne.Abstractions.Slowniki;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis.Dto;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis.Repositories;

namespace DalraRo.Integracje.Exports.Accounting.Tests
{
    /// <summary>
    /// What a caller hands in: the mapper from the library's profiles and in-memory repositories.
    /// </summary>
    internal static class Caller
    {
        /// <summary>
        /// AddMaps scans the whole assembly of JpkMapperProfile, so every profile there takes part,
        /// and this one mapper is shared by all tests.
        /// </summary>
        public static readonly IMapper Mapper =
            new MapperConfiguration(cfg => cfg.AddMaps(typeof(JpkMapperProfile).Assembly)).CreateMapper();

        /// <summary>
        /// Writes the object with XmlSerializer for its runtime type and parses the text back, so
        /// assertions see the elements as serialized, with any the serializer omits simply absent.
        /// </summary>
        public static XDocument Xml(object jpk)
        {
            var writer = new StringWriter();
            new XmlSerializer(jpk.GetType()).Serialize(writer, jpk);
            return XDocument.Parse(writer.ToString());
        }

        /// <summary>
        /// Reads an element through the explicit XElement-to-decimal conversion; a missing element
        /// counts as 0, so a total the export leaves out compares equal to 0m.
        /// </summary>
        public static decimal Amount(this XElement element, string name) => (decimal?)element.Element(name) ?? 0m;
    }

    internal class MainBranchRepository : IMainBranchRepository
    {
        private readonly string _kodUrzedu;

        /// <summary>
        /// The tax office code defaults to 1435; tests pass 9999 or null to reach the
        /// unknown-office failure.
        /// </summary>
        public MainBranchRepository(string kodUrzedu = "1435")
        {
            _kodUrzedu = kodUrzedu;
        }

        /// <summary>
        /// Builds a fresh seller on each call; the NIP keeps its country prefix and dashes, tests
        /// expect the export to reduce it to 5260001246, and NrLokalu 2 shows up in the address as
        /// Prosta 1/2.
        /// </summary>
        public DaneCentraliDto Query() => new DaneCentraliDto
        {
            KodUrzedu = _kodUrzedu,
            PelnaNazwa = "Centrala Sp. z o.o.",
            Nip = "PL 526-000-12-46",
            Regon = "012345678",
            Email = "biuro@example.com",
            Adres = new AdresCentraliDto
            {
                Wojewodztwo = "mazowieckie", Powiat = "Warszawa", Gmina = "Warszawa", Ulica = "Prosta", NrDomu = "1",
                NrLokalu = "2", Miejscowosc = "Warszawa", KodPocztowy = "00-838", Poczta = "Warszawa"
            }
        };
    }

    /// <summary>
    /// Returns every header and row added, whatever the period or currency, reports currency 1 as
    /// the only active one and gives no historical buyer data.
    /// </summary>
    internal class InvoiceRepository : IJpkInvoiceRepository
    {
        public List<FakturaDto> Headers { get; } = new List<FakturaDto>();
        public List<FakturaWierszDto> Rows { get; } = new List<FakturaWierszDto>();

        public IEnumerable<FakturaDto> QueryInvoiceHeaders(DateTime dateFrom, DateTime dateTo, int currencyId) => Headers;
        public IEnumerable<FakturaWierszDto> QueryInvoiceEntries(DateTime dateFrom, DateTime dateTo, int currencyId) => Rows;
        public DanePodmiotuDto QueryContractorHistoricalData(FakturaDto invoice) => null;
        public IEnumerable<int> QueryActiveCurrencyIds(DateTime dateFrom, DateTime dateTo) => new[] { 1 };

        /// <summary>
        /// Adds a header issued 2024-03-04 with a buyer named after the id and returns the
        /// repository for chaining; summing and sales code pass through unchanged.
        /// </summary>
        public InvoiceRepository Invoice(long id, string number, string buyerKind = "K", string buyerNip = "123-456-32-18",
            string summing = null, string salesCode = null)
        {
            Headers.Add(new FakturaDto
            {
                Id = id, NumerFaktury = number, DataWystawienia = new DateTime(2024, 3, 4), SposobPodsumowania = summing,
                KodSprzedazy = salesCode,
                Nabywca = new DanePodmiotuDto { Nazwa = "Nabywca " + id, NIP = buyerNip, Ulica = "Polna 1", KodPocztowy = "00-001", Miejscowosc = "Warszawa", KontrahentRodzaj = buyerKind }
            });
            return this;
        }

        /// <summary>
        /// Copies the invoice number from a header already added, so a row must follow its Invoice
        /// call, and a row for an unknown id such as 99 gets a null number. Giving
        /// correctedQuantity marks the row as correcting by setting pozycja_korygowana_id to 1;
        /// otherwise the corrected quantity and price stay 0.
        /// </summary>
        public InvoiceRepository Row(long invoiceId, decimal quantity, decimal netPrice, decimal percentVat, string rate,
            decimal skonto = 0m, string method = null, string gtu = null, decimal? correctedQuantity = null, decimal correctedPrice = 0m)
        {
            Rows.Add(new FakturaWierszDto
            {
                faktura_id = invoiceId, numer_faktury = Headers.FirstOrDefault(x => x.Id == invoiceId)?.NumerFaktury,
                nazwa_towaru = "Towar", miara = "szt.", ilosc = quantity, cena_netto = netPrice, procent_vat = percentVat,
                stawka_podatku = rate, skonto = skonto, sposob_przeliczania = method, kod_gtu = gtu,
                pozycja_korygowana_id = correctedQuantity.HasValue ? 1 : (long?)null,
                wiersz_korygowany_ilosc = correctedQuantity ?? 0m, wiersz_korygowany_cena_netto = correctedPrice
            });
            return this;
        }
    }

    internal class OrderRepository : IJpkOrderRepository
    {
        public List<ZamowienieDto> Orders { get; } = new List<ZamowienieDto>();

        public IEnumerable<ZamowienieDto> QueryOrderHeaders(DateTime dateFrom, DateTime dateTo, int currencyId) => Orders;
        public DanePodmiotuDto QueryContractorHistoricalData(ZamowienieDto order) => null;
    }

    /// <summary>
    /// One class answers both the receipt and the issue interface; tests give each role its own
    /// instance, and both queries return the arrays exactly as set.
    /// </summary>
    internal class DepotDocumentRepository : IJpkDepotGoodsReceiptRepository, IJpkDepotGoodsIssueRepository
    {
        public DepotDocumentDto[] Documents { get; set; } = new DepotDocumentDto[0];
        public DepotDocumentEntryDto[] Entries { get; set; } = new DepotDocumentEntryDto[0];

        public DepotDocumentDto[] QueryDocuments(ExportJpkMagQuery query) => Documents;
        public DepotDocumentEntryDto[] QueryDocumentEntries(ExportJpkMagQuery query) => Entries;
    }

    /// <summary>
    /// Hands back the release entries as set, one per line, not grouped into documents.
    /// </summary>
    internal class DepotReleaseRepository : IJpkDepotReleaseRepository
    {
        public DepotReleaseDocumentEntryDto[] Entries { get; set; } = new DepotReleaseDocumentEntryDto[0];

        public IEnumerable<DepotReleaseDocumentEntryDto> QueryDocumentEntries(ExportJpkMagQuery query) => Entries;
    }

    /// <summary>
    /// The default currency is always PLN, which the JPK_MAG header then shows as its default
    /// currency code.
    /// </summary>
    internal class CurrencyRepository : ICurrencyRepository
    {
        public CurrencyDto QueryDefaultCurrency() => new CurrencyDto { Symbol = "PLN" };
    }

    /// <summary>
    /// Header arrays start empty; entries of a single document are looked up in Entries by its id,
    /// so a test listing a document must add its entries or the dictionary indexer throws
    /// KeyNotFoundException. Receipt and receipt-correction entries come as one array each, not per
    /// document, and cash report entries are keyed in CashEntries by report id.
    /// </summary>
    internal class XpertisDtoRepository : IXpertisDtoRepository
    {
        public XpertisDokumentNaglowekDto[] Invoices { get; set; } = new XpertisDokumentNaglowekDto[0];
        public XpertisDokumentNaglowekDto[] Corrections { get; set; } = new XpertisDokumentNaglowekDto[0];
        public XpertisDokumentNaglowekDto[] CollectiveCorrections { get; set; } = new XpertisDokumentNaglowekDto[0];
        public XpertisDokumentNaglowekDto[] Purchases { get; set; } = new XpertisDokumentNaglowekDto[0];
        public XpertisDokumentNaglowekDto[] Returns { get; set; } = new XpertisDokumentNaglowekDto[0];
        public XpertisDokumentNaglowekDto[] Receipts { get; set; } = new XpertisDokumentNaglowekDto[0];
        public XpertisDokumentPozycjaDto[] ReceiptEntries { get; set; } = new XpertisDokumentPozycjaDto[0];
        public XpertisDokumentNaglowekDto[] ReceiptCorrections { get; set; } = new XpertisDokumentNaglowekDto[0];
        public XpertisDokumentPozycjaDto[] ReceiptCorrectionEntries { get; set; } = new XpertisDokumentPozycjaDto[0];
        public XpertisRaportKasowyDto[] CashReports { get; set; } = new XpertisRaportKasowyDto[0];
        /// <summary>
        /// Entries of every document and cash report, by its id.
        /// </summary>
        public Dictionary<int, XpertisDokumentPozycjaDto[]> Entries { get; } = new Dictionary<int, XpertisDokumentPozycjaDto[]>();
        public Dictionary<int, XpertisDokumentKasowyDto[]> CashEntries { get; } = new Dictionary<int, XpertisDokumentKasowyDto[]>();

        public XpertisDokumentNaglowekDto[] QueryInvoices(DateTime dateTime) => Invoices;
        public XpertisDokumentPozycjaDto[] QueryAggregatedInvoiceEntries(int invoiceId) => Entries[invoiceId];
        public XpertisDokumentNaglowekDto[] QueryCorrectionInvoices(DateTime dateTime) => Corrections;
        public XpertisDokumentPozycjaDto[] QueryAggregatedCorrectionInvoiceEntries(int correctionInvoiceId) => Entries[correctionInvoiceId];
        public XpertisDokumentNaglowekDto[] QueryCollectiveCorrectionInvoices(DateTime dateTime) => CollectiveCorrections;
        public XpertisDokumentPozycjaDto[] QueryAggregatedCollectiveCorrectionInvoiceEntries(int correctionInvoiceId) => Entries[correctionInvoiceId];
        public XpertisDokumentNaglowekDto[] QueryPurchaseInvoices(DateTime dateTime) => Purchases;
        public XpertisDokumentPozycjaDto[] QueryAggregatedPurchaseInvoiceEntries(int purchaseInvoiceId) => Entries[purchaseInvoiceId];
        public XpertisDokumentNaglowekDto[] QueryReturnToSupplierInvoices(DateTime dateTime) => Returns;
        public XpertisDokumentPozycjaDto[] QueryAggregatedReturnToSupplierInvoiceEntries(int returnInvoiceId) => Entries[returnInvoiceId];
        public XpertisDokumentNaglowekDto[] QueryReceipts(DateTime dateTime) => Receipts;
        public XpertisDokumentPozycjaDto[] QueryAggregatedReceiptEntries(DateTime dateTime) => ReceiptEntries;
        public XpertisDokumentNaglowekDto[] QueryReceiptCorrections(DateTime dateTime) => ReceiptCorrections;
        public XpertisDokumentPozycjaDto[] QueryAggregatedReceiptCorrectionEntries(DateTime dateTime) => ReceiptCorrectionEntries;
        public XpertisRaportKasowyDto[] QueryCashRegistryReports(DateTime dateTime) => CashReports;
        public XpertisDokumentKasowyDto[] QueryCashRegistryReportEntries(int cashRegistryId) => CashEntries[cashRegistryId];
    }
}
