/*
 * Tests the Xpertis accounting export for one day. Day_s_documents builds a fake repository of
 * invoices, purchases, returns, corrections, receipts and cash reports, with entries keyed by
 * document or report id. XpertisExportDateQueryHandler, XpertisExportManager and single exporters
 * turn them into fixed-width header, entry, correction and JPK invoice lines, and the tests
 * compare them exactly. The XpertisExportType flags decide which exporters run. The same lines
 * show how amounts are converted and negated. Theories pin the padding of document, cash report
 * and cash document numbers and the exceptions for unreadable ones.
 */
using System;
using System.Linq;
using DalraRo.Integracje.Exports.Accounting.Jpk.Factories;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers;
using DalraRo.Integracje.Exports.Accounting.Xpertis;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Exceptions;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Queries;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Queries.Handlers;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis.Dto;
using Xunit;

namespace DalraRo.Integracje.Exports.Accounting.Tests
{
    public class XpertisExportTests
    {
        private static readonly DateTime Day = new DateTime(2024, 1, 15);

        /// <summary>
        /// Every header gets branch 3, contractor "42", transaction on the day before and payment
        /// due 14 days after. In the lines these show as "N 3", "00042" and the three dates.
        /// </summary>
        private static XpertisDokumentNaglowekDto Header(int id, string number, char kind, decimal net, decimal vat,
            string currency = "PLN", decimal rate = 1m) => new XpertisDokumentNaglowekDto
        {
            id = id, numer = number, filia_id = 3, kontrahent_rodzaj = kind, kontrahent_fiks = "42", symbol_waluty = currency,
            kurs = rate, wartosc_netto = net, wartosc_vat = vat, czy_platnosc_gotowka = "N", czy_platnosc_karta = "N",
            data_transakcji = Day.AddDays(-1), data_wystawienia = Day, termin_platnosci = Day.AddDays(14)
        };

        /// <summary>
        /// Gross is set equal to net here. The expected lines for invoice entries still show gross
        /// as net plus the VAT percentage, e.g. 60 at 23% gives 13.80 and 73.80.
        /// </summary>
        private static XpertisDokumentPozycjaDto Entry(string number, decimal net, decimal percentVat, string currency = "PLN",
            decimal rate = 1m) => new XpertisDokumentPozycjaDto
        {
            numer_faktury = number, filia_id = 3, wartosc_netto = net, wartosc_brutto = net, procent_vat = percentVat,
            symbol_waluty = currency, kurs = rate, data_wystawienia = Day, czy_platnosc_karta = "N"
        };

        /// <summary>
        /// A new repository is built on every call, so a test that edits it does not affect the
        /// others.
        /// </summary>
        private static XpertisDtoRepository Day_s_documents()
        {
            var invoice = Header(1, "FA 12/01/2024", 'K', 100m, 23m);
            invoice.czy_platnosc_gotowka = "T";
            // The euro purchase converts at 4.3215: 100 x 4.3215 = 432.15 PLN net, 99.39 VAT and
            // 531.54 gross. In the currency column the gross is 123.00.
            var purchase = Header(2, "FZ 3/01/2024", 'K', 100m, 23m, "EUR", 4.3215m);
            purchase.nr_fakt_dostawcy = "ABC/123/2024";
            // The collective correction is a type 'F' contractor with a discount flag, so its
            // header carries "T" instead of "N".
            var collective = Header(5, "FKZ 1/01/2024", 'F', -20m, -4.60m);
            collective.numer_dokumentu_korygowanego = "FA 11/01/2024";
            collective.czy_skonto = "T";
            collective.wartosc_netto_waluta_domyslna = -20m;
            collective.wartosc_vat_waluta_domyslna = -4.60m;
            var correction = Header(4, "FK 2/01/2024", 'U', -10m, -2.30m);
            correction.numer_dokumentu_korygowanego = "FA 10/01/2024";
            // Receipts have no number. The lines build it from a prefix, the day and branch 3,
            // e.g. "PO 2024/01/15/3".
            var cardReceipt = Header(0, null, 'P', 10m, 2.30m);
            cardReceipt.czy_platnosc_karta = "T";
            var purchaseEntry = Entry("FZ 3/01/2024", 100m, 23m, "EUR", 4.3215m);
            purchaseEntry.nr_fakt_dostawcy = "ABC/123/2024";
            // Net is zero and only gross is given. The expected entry still shows 10.00 + 2.30 =
            // 12.30, so a 23% split of the gross would give those values.
            var receiptEntry = Entry(null, 0m, 23m);
            receiptEntry.wartosc_brutto = 12.30m;
            receiptEntry.czy_platnosc_karta = "T";
            // The return's amounts are positive here but appear negated in the lines: 50 + 11.50
            // gives -61.50.
            var returned = Header(3, "ZW 1/01/2024", 'K', 50m, 11.50m);
            returned.nr_fakt_dostawcy = "RET-1";
            var repository = new XpertisDtoRepository
            {
                Invoices = new[] { invoice },
                Purchases = new[] { purchase },
                Returns = new[] { returned },
                Corrections = new[] { correction },
                CollectiveCorrections = new[] { collective },
                Receipts = new[] { cardReceipt, Header(0, null, 'P', 20m, 1.60m) },
                ReceiptEntries = new[] { receiptEntry },
                ReceiptCorrections = new[] { Header(0, null, 'P', -5m, -1.15m) },
                ReceiptCorrectionEntries = new[] { Entry(null, -6.15m, 23m) },
                CashReports = new[]
                {
                    new XpertisRaportKasowyDto { id = 6, kasa_id = 2, numer_raportu_kasowego = "5/2024", data_otwarcia = Day, data_zamkniecia = Day }
                }
            };
            // Entries are keyed by header id. The two invoice rows, 60 at 23% and 40 at 8%, give
            // the two FA entry lines.
            repository.Entries[1] = new[] { Entry("FA 12/01/2024", 60m, 23m), Entry("FA 12/01/2024", 40m, 8m) };
            repository.Entries[2] = new[] { purchaseEntry };
            var returnedEntry = Entry("ZW 1/01/2024", 50m, 23m);
            returnedEntry.nr_fakt_dostawcy = "RET-1";
            repository.Entries[3] = new[] { returnedEntry };
            repository.Entries[4] = new[] { Entry("FK 2/01/2024", -10m, 23m) };
            repository.Entries[5] = new[] { Entry("FKZ 1/01/2024", -20m, 23m) };
            // Cash entries are keyed by cash report id, which is 6 here.
            repository.CashEntries[6] = new[]
            {
                new XpertisDokumentKasowyDto
                {
                    // The sales document number equals the description, and the cash entry line
                    // shows it padded as "FA 000012/01/2024".
                    numer_raportu_kasowego = "5/2024", numer_dokumentu_kasowego = "KP 7/2024", numer_dokumentu_sprzedazy = "FA 12/01/2024",
                    opis = "FA 12/01/2024", kontrahent_fiks = "42", kasa_id = 2, filia_id = 3, wartosc = 123m, data_wystawienia_dok_sprzedazy = Day
                }
            };
            return repository;
        }

        private static XpertisOutput Export(XpertisExportType type)
        {
            // This invoice row (2 x 30 at 23%) feeds only the JPK invoice entry line, not the
            // Xpertis FA entries.
            var invoices = new InvoiceRepository().Invoice(1, "FA 12/01/2024").Row(1, 2m, 30m, 23m, "23%");
            return new XpertisExportDateQueryHandler(Caller.Mapper, Day_s_documents(), invoices,
                    new JpkInvoiceQueryHandler(invoices, new FakturaJpkFactory(Caller.Mapper)))
                .Handle(new XpertisExportQuery { Date = Day, Type = type });
        }

        private const string Cash = "P\u0088atne got\u02D8wk\u0104";
        private const string Transfer = "P\u0088atne przelewe";
        /// <summary>
        /// 102 spaces close every invoice-style header line.
        /// </summary>
        private static readonly string NoGtu = new string(' ', 102);

        /// <summary>
        /// The return header uses the supplier's invoice number "RET-1" as its key, with the
        /// internal "ZW" number padded further along. Its total is -61.50.
        /// </summary>
        private static readonly string ReturnHeader =
            $"KZARET-1               N 32024/01/142024/01/1500042        -61.50 2024/01/29{Transfer,-16}ZW 000001/01/2024    PLN           0.00          0.0000{NoGtu}";
        private const string ReturnEntry =
            "RET-1               323         -50.00         -11.50         -61.50 PLN          -50.00          1.0000         1.0000          -61.50";
        /// <summary>
        /// The report number "5/2024" becomes "RK 00005/2024". Opening and closing dates are both
        /// the day.
        /// </summary>
        private const string CashHeader = "KASRK 00005/2024       N 22024/01/152024/01/15";
        /// <summary>
        /// The cash entry ends with the contractor "00042", the padded "KP 000007/2024" and the
        /// padded sales document number.
        /// </summary>
        private const string CashEntry = "RK 00005/2024       2         123.00                               00042 KP 000007/2024      FA 000012/01/2024";

        [Fact]
        public void Day_export_gives_the_lines_of_every_exporter_in_order()
        {
            // The cast from an integer is expected to run every exporter. The assertions fix the
            // order: invoices, card then cash receipts, purchases, returns, corrections, receipt
            // corrections, collective corrections, cash.
            var output = Export((XpertisExportType)63);

            // Card receipts go into one "PO" line at 12.30, and cash receipts into one "GO" line
            // at 21.60 (20 + 1.60). Corrections in this run use the "KEU" prefix.
            Assert.Equal(new[]
            {
                $"FAKFA 000012/01/2024   N 32024/01/152024/01/1400042        123.00 2024/01/29{Cash,-37}PLN           0.00          0.0000{NoGtu}",
                "PARPO 2024/01/15/3     N 32024/01/152024/01/1500000         12.30 2024/01/15POLCARD        ",
                $"PARGO 2024/01/15/3     N 32024/01/152024/01/1500000         21.60 2024/01/15{Cash,-15}",
                $"FZAABC/123/2024        N 32024/01/142024/01/1500042        531.54 2024/01/29{Transfer,-16}FZ 000003/01/2024    EUR         123.00          4.3215{NoGtu}",
                ReturnHeader,
                $"KEUFK 000002/01/2024   N 32024/01/152024/01/1500042        -12.30 2024/01/29{Transfer,-37}PLN           0.00          0.0000{NoGtu}",
                $"PARGS 2024/01/15/3     N 32024/01/152024/01/1500000         -6.15 2024/01/15{Cash,-15}",
                $"KEUFKZ 00001/01/2024   T 32024/01/152024/01/1500042        -24.60 2024/01/29{Transfer,-37}PLN           0.00          0.0000{NoGtu}",
                CashHeader
            }, output.Headers);
            Assert.Equal(new[]
            {
                "FA 000012/01/2024   323          60.00          13.80          73.80 PLN           60.00          1.0000         1.0000           73.80",
                "FA 000012/01/2024   308          40.00           3.20          43.20 PLN           40.00          1.0000         1.0000           43.20",
                "PO 2024/01/15/3     323          10.00           2.30          12.30",
                "ABC/123/2024        323         432.15          99.39         531.54 EUR          100.00          4.3215         4.3215          123.00",
                ReturnEntry,
                "FK 000002/01/2024   323         -10.00          -2.30         -12.30 PLN          -10.00          1.0000         1.0000          -12.30",
                "GS 2024/01/15/3     323          -5.00          -1.15          -6.15",
                "FKZ 00001/01/2024   323         -20.00          -4.60         -24.60 PLN          -20.00          1.0000         1.0000          -24.60",
                CashEntry
            }, output.Entries);
            // Each correction line pairs the correction header key and branch 3 with the padded
            // number of the corrected document.
            Assert.Equal(new[] { "KEUFK 000002/01/2024   3FA 000010/01/2024", "KEUFKZ 00001/01/2024   3FA 000011/01/2024" }, output.Corrections);
            // Only the full run produces this line, from the row with quantity 2, price 30 and
            // 23%: 60.00, 13.80 and 73.80.
            Assert.Equal(new[]
            {
                $"FA 000012/01/2024   {"Towar",-100}           2.00szt.                30.0023           0.00          60.00          13.80          73.80"
            }, output.JpkInvoiceEntries);
        }

        [Fact]
        public void Day_export_runs_only_the_exporters_whose_type_is_asked_for()
        {
            // With only these two flags, just the return and cash lines appear, and the correction
            // and JPK lists stay empty.
            var output = Export(XpertisExportType.KW | XpertisExportType.ReturnsToSupplier);

            Assert.Equal(new[] { ReturnHeader, CashHeader }, output.Headers);
            Assert.Equal(new[] { ReturnEntry, CashEntry }, output.Entries);
            Assert.Empty(output.Corrections);
            Assert.Empty(output.JpkInvoiceEntries);
        }

        /// <summary>
        /// Asked for with type K alone, the correction exporter prefixes its header and correction
        /// lines with "KOR" rather than the "KEU" of the full run.
        /// </summary>
        [Fact]
        public void Correction_exporter_of_the_K_variant_gives_headers_entries_and_correction_lines()
        {
            var manager = new XpertisExportManager(new IXpertisExporter[]
            {
                new XpertisCorrectionInvoicesExporter(new XpertisRepository(Day_s_documents(), Caller.Mapper))
            });

            // The collective correction is not in this output, only the type 'U' correction "FK
            // 2/01/2024".
            var output = manager.Export(Day, XpertisExportType.K);

            Assert.Equal(new[]
            {
                $"KORFK 000002/01/2024   N 32024/01/152024/01/1500042        -12.30 2024/01/29{Transfer,-37}PLN           0.00          0.0000{NoGtu}"
            }, output.Headers);
            Assert.Equal(new[]
            {
                "FK 000002/01/2024   323         -10.00          -2.30         -12.30 PLN          -10.00          1.0000         1.0000          -12.30"
            }, output.Entries);
            Assert.Equal(new[] { "KORFK 000002/01/2024   3FA 000010/01/2024" }, output.Corrections);
            Assert.Empty(output.JpkInvoiceEntries);
        }

        /// <summary>
        /// The description becomes "ZALICZKA" when the sales number is empty, when it differs from
        /// the description, or when it is a "Zd" number. A matching FA number is padded, and "PG"
        /// and "CS" numbers become the day's "GO" and "GS" receipt keys. Other numbers such as "WZ"
        /// stay as given.
        /// </summary>
        [Theory]
        [InlineData("", "Wplata", "ZALICZKA")]
        [InlineData("FA 1/01/2024", "Wplata", "ZALICZKA")]
        [InlineData("Zd 1/2024", "Zd 1/2024", "ZALICZKA")]
        [InlineData("FA 1/01/2024", "FA 1/01/2024", "FA 000001/01/2024")]
        [InlineData("PG 1/2024", "PG 1/2024", "GO 2024/01/15/3")]
        [InlineData("CS 1/2024", "CS 1/2024", "GS 2024/01/15/3")]
        [InlineData("WZ 1/2024", "WZ 1/2024", "WZ 1/2024")]
        public void Cash_entry_description_follows_the_sales_document(string salesNumber, string description, string expected)
        {
            var repository = Day_s_documents();
            // The edit changes the fresh repository that the exporter below reads.
            var entry = repository.CashEntries[6][0];
            entry.numer_dokumentu_sprzedazy = salesNumber;
            entry.opis = description;

            var output = new XpertisCashRegistryExporter(new XpertisRepository(repository, Caller.Mapper)).Export(Day);

            Assert.EndsWith(" KP 000007/2024      " + expected, output.Entries.Single());
        }

        [Fact]
        public void Cash_entry_with_an_unreadable_number_fails_with_its_document()
        {
            var repository = Day_s_documents();
            // A number with no "/"-separated part cannot be padded.
            repository.CashEntries[6][0].numer_dokumentu_kasowego = "KP";

            var exporter = new XpertisCashRegistryExporter(new XpertisRepository(repository, Caller.Mapper));

            var error = Assert.Throws<FailedToExportCashDocumentForXpertisException>(() => exporter.Export(Day));
            // The message carries the offending number in brackets.
            Assert.Contains("[KP]", error.Message);
        }

        /// <summary>
        /// With a four-digit year, two-letter prefixes pad the number to six digits and
        /// three-letter ones to five. "FA 5/03/2012" instead comes out as five digits with a
        /// two-digit year. One trailing suffix is kept and a second one is dropped. Report numbers
        /// gain the "RK " prefix.
        /// </summary>
        [Theory]
        [InlineData("document", "FA 12/03/2013", "FA 000012/03/2013")]
        [InlineData("document", "FA 5/03/2012", "FA 00005/03/12")]
        [InlineData("document", "FKZ 7/01/2020", "FKZ 00007/01/2020")]
        [InlineData("document", "FA 1/02/2020/K", "FA 000001/02/2020/K")]
        [InlineData("document", "FA 1/02/2020/K/X", "FA 000001/02/2020")]
        [InlineData("report", "5/2013", "RK 00005/2013")]
        [InlineData("report", "5/2013/F", "RK 00005/2013/F")]
        [InlineData("cash", "KP 7/2013", "KP 000007/2013")]
        [InlineData("cash", "KP 7/2013/A", "KP 000007/2013/A")]
        public void Numbers_are_padded_as_Xpertis_reads_them(string kind, string number, string expected)
        {
            Assert.Equal(expected, FormatNumber(kind, number));
        }

        /// <summary>
        /// A missing year, a non-numeric number and a null all fail. For null the interpolated
        /// message part is "[]".
        /// </summary>
        [Theory]
        [InlineData("document", "FA 12")]
        [InlineData("report", "x/2013")]
        [InlineData("cash", null)]
        public void An_unreadable_number_fails_with_the_number(string kind, string number)
        {
            var error = Assert.Throws<FailedToFormatDocumentNumberForXpertisException>(() => FormatNumber(kind, number));

            Assert.Contains($"[{number}]", error.Message);
        }

        /// <summary>
        /// Chooses the formatter for a kind name, and any kind other than "document" or "report" is
        /// treated as a cash document number.
        /// </summary>
        private static string FormatNumber(string kind, string number)
        {
            switch (kind)
            {
                case "document": return XpertisFormatters.FormatDocumentNumber(number);
                case "report": return XpertisFormatters.FormatCashRegistryReportNumber(number);
                default: return XpertisFormatters.FormatCashRegistryDocumentNumber(number);
            }
        }
    }
}
