/*
 * Exports a JPK_MAG document for depot 7 over March 2024 from in-memory receipts, releases and
 * issues. It checks the header, the seller, the three sections with their controls, the omission
 * of empty sections and the refusal of an unknown tax office. Most checks read the typed result;
 * the last ones serialize it to confirm what reaches the XML.
 */
using System;
using System.Configuration;
using System.Linq;
using DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Queries;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integrations.Jpk.Definitions.Queries;
using DalraRo.Integrations.Jpk.Definitions.Xml;
using DalraRo.Integrations.Jpk.Definitions.Xml.JpkMag;
using Xunit;

namespace DalraRo.Integracje.Exports.Accounting.Tests
{
    public class JpkMagExportTests
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>
        /// The same seller repository feeds both the export handler and the release handler, and
        /// the currency repository always gives PLN.
        /// </summary>
        private static JPK Export(DepotDocumentRepository receipts, DepotReleaseRepository releases, DepotDocumentRepository issues,
            string kodUrzedu = "1435")
        {
            var mainBranch = new MainBranchRepository(kodUrzedu);
            return new ExportJpkMagQueryHandler(mainBranch, receipts,
                    new JpkDepotReleaseDocumentsQueryHandler(releases, mainBranch, Caller.Mapper), issues, Caller.Mapper,
                    new CurrencyRepository())
                .Handle(new ExportJpkMagQuery { DateFrom = new DateTime(2024, 3, 1), DateTo = new DateTime(2024, 3, 31), DepotId = 7 });
        }

        /// <summary>
        /// Each release line has a sale document dated a day after the release, exchange rate 1,
        /// and sale type F unless one is given.
        /// </summary>
        private static DepotReleaseDocumentEntryDto Release(string number, char type, string saleNumber, string contractor,
            decimal quantity, decimal price, char saleType = 'F') => new DepotReleaseDocumentEntryDto
        {
            DocumentNumber = number, DepotDocumentType = type, SaleDocumentNumber = saleNumber, SaleDocumentType = saleType,
            SaleDocumentDate = Day.AddDays(1), ReleaseDate = Day, Contractor = contractor, EntryTitle = "Towar", Unit = "szt.",
            Quantity = quantity, NetUnitPrice = price, ExchangeRate = 1m
        };

        private static DepotDocumentEntryDto Entry(string number, decimal quantity, decimal price, decimal rate) => new DepotDocumentEntryDto
        {
            DocumentNumber = number, EntryTitle = "Towar", Unit = "szt.", Quantity = quantity, NetUnitPrice = price, ExchangeRate = rate
        };

        [Fact]
        public void Export_gives_receipts_releases_and_issues_with_their_controls()
        {
            // PZ 2 is 50 at rate 4.3215, so 216.075 rounds away from zero to 216.08, as does its
            // row of 5×10; its unit price 43.215 becomes 43.22. Only PZ 1 has an invoice number,
            // so only it sets NumerFaPZSpecified. The control is 100 + 216.08 = 316.08.
            var receipts = new DepotDocumentRepository
            {
                Documents = new[]
                {
                    new DepotDocumentDto { Number = "PZ 1", InvoiceNumber = "FV 10", InvoiceDate = Day, IssueDate = Day, Contractor = "Dostawca", NetWorth = 100m, ExchangeRate = 1m },
                    new DepotDocumentDto { Number = "PZ 2", IssueDate = Day, Contractor = "Dostawca", NetWorth = 50m, ExchangeRate = 4.3215m }
                },
                Entries = new[] { Entry("PZ 1", 10m, 10m, 1m), Entry("PZ 2", 5m, 10m, 4.3215m) }
            };
            // The two WZK 1 lines, 2×10 + 1×5, make one document worth 25; the W lines are
            // expected to be grouped by sale document, so FA 7 joins recipients A and B with worth
            // 20 + 3 = 23. FA 8, with sale type M and no contractor, is expected under the
            // seller's name, and FA 9, with no contractor, as DETAL; the four documents sum to 58.
            var releases = new DepotReleaseRepository
            {
                Entries = new[]
                {
                    Release("WZK 1", 'K', "PA 5", "Beta", 2m, 10m),
                    Release("WZK 1", 'K', "PA 5", "Beta", 1m, 5m),
                    Release("WZ 2", 'W', "FA 7", "A", 1m, 20m),
                    Release("WZ 3", 'W', "FA 7", "B", 2m, 1.50m),
                    Release("WZ 4", 'W', "FA 8", null, 1m, 7m, saleType: 'M'),
                    Release("WZ 5", 'W', "FA 9", null, 1m, 3m)
                }
            };
            var issues = new DepotDocumentRepository
            {
                Documents = new[] { new DepotDocumentDto { Number = "RW 1", IssueDate = Day, NetWorth = 12.34m } },
                Entries = new[] { Entry("RW 1", 2m, 6.17m, 1m) }
            };

            var jpk = Export(receipts, releases, issues);

            // The office code becomes an enum value, the currency comes from the currency
            // repository, and the depot id appears as text.
            Assert.Equal((TKodUS.Item1435, currCode_Type.PLN, "7"), (jpk.Naglowek.KodUrzedu, jpk.Naglowek.DomyslnyKodWaluty, jpk.Magazyn));
            Assert.Equal(("5260001246", "2"), (jpk.Podmiot1.IdentyfikatorPodmiotu.NIP, jpk.Podmiot1.AdresPodmiotu.NrLokalu));
            Assert.Equal(new[] { 100m, 216.08m }, jpk.PZ.PZWartosc.Select(x => x.WartoscPZ));
            Assert.Equal(new[] { true, false }, jpk.PZ.PZWartosc.Select(x => x.NumerFaPZSpecified));
            Assert.Equal(new[] { 100m, 216.08m }, jpk.PZ.PZWiersz.Select(x => x.WartoscPozycjiPZ));
            Assert.Equal(43.22m, jpk.PZ.PZWiersz[1].CenaJednPZ);
            Assert.Equal(("2", 316.08m), (jpk.PZ.PZCtrl.LiczbaPZ, jpk.PZ.PZCtrl.SumaPZ));
            var wz = jpk.WZ.WZWartosc;
            Assert.Equal(new[] { "WZK 1", "FA 7", "FA 8", "FA 9" }, wz.Select(x => x.NumerWZ));
            Assert.Equal(new[] { "Beta", "A, B", "Centrala Sp. z o.o.", "DETAL" }, wz.Select(x => x.OdbiorcaWZ));
            Assert.Equal(new[] { 25m, 23m, 7m, 3m }, wz.Select(x => x.WartoscWZ));
            // Only WZK 1 is expected to carry its sale document number and date; the grouped FA 7
            // document sets neither.
            Assert.Equal(("PA 5", true, Day.AddDays(1), true), (wz[0].NumerFaWZ, wz[0].NumerFaWZSpecified, wz[0].DataFaWZ, wz[0].DataFaWZSpecified));
            Assert.False(wz[1].NumerFaWZSpecified || wz[1].DataFaWZSpecified);
            Assert.Equal(new[] { "WZK 1", "WZK 1", "FA 7", "FA 7", "FA 8", "FA 9" }, jpk.WZ.WZWiersz.Select(x => x.Numer2WZ));
            Assert.Equal(("4", 58m), (jpk.WZ.WZCtrl.LiczbaWZ, jpk.WZ.WZCtrl.SumaWZ));
            Assert.Equal(("RW 1", 12.34m), (jpk.RW.RWWiersz[0].Numer2RW, jpk.RW.RWWiersz[0].WartoscPozycjiRW));
            Assert.Equal(("1", 12.34m), (jpk.RW.RWCtrl.LiczbaRW, jpk.RW.RWCtrl.SumaRW));
            Assert.Equal(Day, jpk.RW.RWWartosc[0].DataRW);
            // Serializing confirms that a specified invoice number is written and that the country
            // code PL appears exactly once.
            var xml = Caller.Xml(jpk).Root;
            Assert.Equal("PA 5", (string)xml.Element("WZ").Element("WZWartosc").Element("NumerFaWZ"));
            Assert.Equal("PL", (string)xml.Descendants("KodKraju").Single());
        }

        [Fact]
        public void A_depot_without_documents_leaves_every_section_out()
        {
            // With every repository empty, each section is left null.
            var jpk = Export(new DepotDocumentRepository(), new DepotReleaseRepository(), new DepotDocumentRepository());

            Assert.Null(jpk.PZ);
            Assert.Null(jpk.WZ);
            Assert.Null(jpk.RW);
        }

        [Fact]
        public void Export_refuses_an_unknown_tax_office()
        {
            // An office code of 9999 throws ConfigurationErrorsException.
            Assert.Throws<ConfigurationErrorsException>(() =>
                Export(new DepotDocumentRepository(), new DepotReleaseRepository(), new DepotDocumentRepository(), "9999"));
        }
    }
}
