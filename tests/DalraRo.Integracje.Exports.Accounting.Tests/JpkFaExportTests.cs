/*
 * Runs the JPK_FA export handlers of versions 1 to 4 against in-memory invoices for March 2024 and
 * checks the serialized XML by element name, or the typed result where exact decimals matter. The
 * cases cover per-rate totals of an invoice and its correction, the invoice and row controls, when
 * a buyer's country prefix and NIP are written, the rejection of bad periods, missing currencies,
 * unknown tax offices, unknown rates and orphan rows, and how net and gross summing round
 * differently.
 */
using System;
using System.Configuration;
using System.Linq;
using DalraRo.Integracje.Exports.Accounting.Jpk.Factories;
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers;
using DalraRo.Integrations.Jpk.Definitions.Exceptions;
using SelroTro.Ogolne.Integracje.Accounting.Jpk;
using Xunit;
using JpkFa3 = DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa3;

namespace DalraRo.Integracje.Exports.Accounting.Tests
{
    public class JpkFaExportTests
    {
        public static TheoryData<int> Versions => new TheoryData<int> { 1, 2, 3, 4 };

        private static readonly ExportJpkFaQuery March = new ExportJpkFaQuery
        {
            DateFrom = new DateTime(2024, 3, 1), DateTo = new DateTime(2024, 3, 31), CurrencyId = 1, CurrencySymbol = "PLN"
        };

        /// <summary>
        /// Builds a handler of the requested version over the given invoices and the fixed seller;
        /// any version above 3 falls to version 4, and the result is returned as object since each
        /// version has its own JPK type.
        /// </summary>
        private static object Export(int version, InvoiceRepository invoices, string kodUrzedu = "1435", ExportJpkFaQuery query = null)
        {
            var mainBranch = new MainBranchRepository(kodUrzedu);
            var invoiceHandler = new JpkInvoiceQueryHandler(invoices, new FakturaJpkFactory(Caller.Mapper));
            query = query ?? March;
            switch (version)
            {
                case 1: return new JpkFaExportQueryHandler_v1(mainBranch, invoiceHandler, Caller.Mapper).Handle(query);
                case 2: return new JpkFaExportQueryHandler_v2(mainBranch, invoiceHandler, Caller.Mapper).Handle(query);
                case 3: return new JpkFaExportQueryHandler_v3(mainBranch, invoiceHandler, Caller.Mapper).Handle(query);
                default: return new JpkFaExportQueryHandler_v4(mainBranch, invoiceHandler, Caller.Mapper).Handle(query);
            }
        }

        [Theory]
        [MemberData(nameof(Versions))]
        public void Export_gives_rate_totals_controls_rows_and_the_correction_of_a_period(int version)
        {
            // Invoice 1: 100 less 10% skonto is 90 net and 110.70 gross, so worth 180 with VAT
            // 41.40; 3×10 at 8% is 30 with VAT 2.40; 20 at 0% goes to P_13_6 and 15 exempt to
            // P_13_7, so P_15 is 288.80. The correction lowers 2×100 to 2×80 and 20 to 10, giving
            // -40, -9.20 and -10, so P_15 is -59.20 and the invoice control is 229.60.
            var invoices = new InvoiceRepository()
                .Invoice(1, "FA 1/03/2024")
                .Row(1, 2m, 100m, 23m, "23%", skonto: 10m)
                .Row(1, 3m, 10m, 8m, "8%")
                .Row(1, 1m, 20m, 0m, "0%")
                .Row(1, 1m, 15m, 0m, "zw")
                .Invoice(2, "FK 1/03/2024")
                .Row(2, 2m, 80m, 23m, "23%", correctedQuantity: 2m, correctedPrice: 100m)
                .Row(2, 1m, 10m, 0m, "0%", correctedQuantity: 1m, correctedPrice: 20m);
            // The correction fields have no builder argument, so they are set on the second header
            // directly.
            var correction = invoices.Headers[1];
            correction.NrFaKorygowanej = "FA 1/03/2024";
            correction.DataWystawieniaFaKorygowanej = "2024-03-04";
            correction.PrzyczynaKorekty = "C";
            correction.TytulKorekty = "obnizka";

            var jpk = Caller.Xml(Export(version, invoices)).Root;

            var naglowek = jpk.Element("Naglowek");
            Assert.Equal($"JPK_FA ({version})", (string)naglowek.Element("KodFormularza").Attribute("kodSystemowy"));
            Assert.Equal(version, (int)naglowek.Element("WariantFormularza"));
            Assert.Equal("1435", (string)naglowek.Element("KodUrzedu"));
            // The first NIP in the document is the seller's, reduced to digits.
            Assert.Equal("5260001246", (string)jpk.Descendants("NIP").First());
            var faktury = jpk.Elements("Faktura").ToArray();
            string[] totals = { "P_13_1", "P_14_1", "P_13_2", "P_14_2", "P_13_3", "P_14_3", "P_13_6", "P_13_7", "P_15" };
            Assert.Equal(new[] { 180m, 41.40m, 30m, 2.40m, 0m, 0m, 20m, 15m, 288.80m }, totals.Select(faktury[0].Amount));
            Assert.Equal("VAT", (string)faktury[0].Element("RodzajFaktury"));
            Assert.Null(faktury[0].Element("PrzyczynaKorekty"));
            // P_13_7 reads as 0 here only because it is absent, as the next assertion checks; the
            // correction has no exempt row.
            Assert.Equal(new[] { -40m, -9.20m, 0m, 0m, 0m, 0m, -10m, 0m, -59.20m }, totals.Select(faktury[1].Amount));
            Assert.Null(faktury[1].Element("P_13_7"));
            // Versions 1 and 2 end the seller address with the town; later versions stop at the
            // postal code.
            Assert.Equal(version <= 2 ? "Prosta 1/2 00-838 Warszawa" : "Prosta 1/2 00-838", (string)faktury[0].Element("P_3D"));
            Assert.Equal("KOREKTA", (string)faktury[1].Element("RodzajFaktury"));
            Assert.Equal("Cena obnizka", (string)faktury[1].Element("PrzyczynaKorekty"));
            // The corrected invoice's date 2024-03-04 gives the period as month name and year.
            Assert.Equal("marzec 2024", (string)faktury[1].Element("OkresFaKorygowanej"));
            Assert.Equal("FA 1/03/2024", (string)faktury[1].Element("NrFaKorygowanej"));
            Assert.Equal("2", (string)jpk.Element("FakturaCtrl").Element("LiczbaFaktur"));
            Assert.Equal(229.60m, jpk.Element("FakturaCtrl").Amount("WartoscFaktur"));
            var wiersze = jpk.Elements("FakturaWiersz").ToArray();
            Assert.Equal(new[] { "23", "8", "0", "zw", "23", "0" }, wiersze.Select(w => (string)w.Element("P_12")));
            Assert.Equal(new[] { 90m, 110.70m, 180m, 221.40m }, new[] { "P_9A", "P_9B", "P_11", "P_11A" }.Select(wiersze[0].Amount));
            Assert.Equal("6", (string)jpk.Element("FakturaWierszCtrl").Element("LiczbaWierszyFaktur"));
            // The row control sums each row's own net worth, not its change: 180+30+20+15 plus the
            // correcting rows' 160 and 10 makes 415.
            Assert.Equal(415m, jpk.Element("FakturaWierszCtrl").Amount("WartoscWierszyFaktur"));
            // Only versions 1 and 2 carry a StawkiPodatku element; for the others the
            // null-conditional chain turns its absence into 0.
            Assert.Equal(version <= 2 ? 0.23m : 0m, (decimal?)jpk.Element("StawkiPodatku")?.Element("Stawka1") ?? 0m);
        }

        /// <summary>
        /// Invoice 1 has a buyer NIP with a DE prefix and invoice 2 the same digits without it;
        /// each case gives the expected P_5A and P_5B of invoice 1, and invoice 2 never gets P_5A
        /// but the same P_5B.
        /// </summary>
        [Theory]
        [InlineData(1, "F", "DE", "1234563218")]
        [InlineData(1, "P", null, null)]
        [InlineData(2, "K", "DE", "1234563218")]
        [InlineData(2, "F", null, null)]
        [InlineData(3, "U", "DE", null)]
        [InlineData(3, "F", null, "1234563218")]
        [InlineData(4, "I", "DE", null)]
        [InlineData(4, "F", null, "1234563218")]
        public void Buyer_kind_decides_on_the_country_prefix_and_the_nip(int version, string kind, string prefix, string nip)
        {
            var invoices = new InvoiceRepository()
                .Invoice(1, "FA 1/03/2024", kind, "DE 123-456-32-18").Row(1, 1m, 10m, 23m, "23%")
                .Invoice(2, "FA 2/03/2024", kind, "123-456-32-18").Row(2, 1m, 10m, 23m, "23%");

            var faktury = Caller.Xml(Export(version, invoices)).Root.Elements("Faktura").ToArray();

            Assert.Equal(prefix, (string)faktury[0].Element("P_5A"));
            Assert.Equal(nip, (string)faktury[0].Element("P_5B"));
            Assert.Null(faktury[1].Element("P_5A"));
            Assert.Equal(nip, (string)faktury[1].Element("P_5B"));
        }

        [Theory]
        [MemberData(nameof(Versions))]
        public void Export_refuses_a_reversed_period_no_currency_and_an_unknown_tax_office(int version)
        {
            var invoices = new InvoiceRepository();

            // A period whose start follows its end throws ArgumentException; a query with no
            // currency id or symbol throws ArgumentNullException.
            Assert.Throws<ArgumentException>(() => Export(version, invoices, query: new ExportJpkFaQuery
            {
                DateFrom = new DateTime(2024, 4, 1), DateTo = new DateTime(2024, 3, 1), CurrencyId = 1
            }));
            Assert.Throws<ArgumentNullException>(() => Export(version, invoices, query: new ExportJpkFaQuery
            {
                DateFrom = March.DateFrom, DateTo = March.DateTo
            }));
            // Both an unknown code and no code throw ConfigurationErrorsException.
            Assert.Throws<ConfigurationErrorsException>(() => Export(version, invoices, "9999"));
            Assert.Throws<ConfigurationErrorsException>(() => Export(version, invoices, null));
        }

        [Fact]
        public void A_rate_the_schema_lacks_fails_the_export()
        {
            // A 15% rate under version 1 fails wrapped in JpkExportFailedException, with an
            // ArgumentException inside.
            var invoices = new InvoiceRepository().Invoice(1, "FA 1/03/2024").Row(1, 1m, 10m, 15m, "15%");

            var error = Assert.Throws<JpkExportFailedException>(() => Export(1, invoices));

            Assert.IsType<ArgumentException>(error.InnerException);
        }

        [Fact]
        public void Rows_without_their_invoice_stop_the_export()
        {
            // A row for invoice 99, which has no header, ends the export with
            // InvalidOperationException.
            var invoices = new InvoiceRepository().Invoice(1, "FA 1/03/2024").Row(99, 1m, 10m, 23m, "23%");

            Assert.Throws<InvalidOperationException>(() => Export(3, invoices));
        }

        [Fact]
        public void Gross_summing_and_gross_pricing_round_from_the_gross_worth()
        {
            // From net: three 0.01 rows give net 0.03 and VAT round(0.0069) = 0.01, and 10×0.11
            // gives 1.10 with VAT 0.09. From gross: each 0.01 row has gross 0.01, so 0.03 gross
            // splits into net 0.02 and VAT 0.01; the 8% gross price round(0.1188) = 0.12 gives
            // 1.20 gross, net 1.11 and VAT 0.09.
            InvoiceRepository Invoices(string summing, string method) => new InvoiceRepository()
                .Invoice(1, "FA 1/03/2024", summing: summing)
                .Row(1, 1m, 0.01m, 23m, "23%").Row(1, 1m, 0.01m, 23m, "23%").Row(1, 1m, 0.01m, 23m, "23%")
                .Row(1, 10m, 0.11m, 8m, "8%", method: method);

            var fromNet = (JpkFa3.JPK)Export(3, Invoices(null, null));
            var fromGross = (JpkFa3.JPK)Export(3, Invoices("G", "G"));

            Assert.Equal(new[] { 0.03m, 0.01m, 1.10m, 0.09m }, Totals(fromNet.Faktura[0]));
            Assert.Equal(new[] { 0.02m, 0.01m, 1.11m, 0.09m }, Totals(fromGross.Faktura[0]));
            Assert.Equal(new[] { 1.10m, 1.19m }, new[] { fromNet.FakturaWiersz[3].P_11, fromNet.FakturaWiersz[3].P_11A });
            Assert.Equal(new[] { 1.11m, 1.20m }, new[] { fromGross.FakturaWiersz[3].P_11, fromGross.FakturaWiersz[3].P_11A });
        }

        /// <summary>
        /// Net and VAT of the 23% and 8% rates, read from the typed result so no XML parsing is
        /// involved.
        /// </summary>
        private static decimal[] Totals(JpkFa3.JPKFaktura faktura) => new[] { faktura.P_13_1, faktura.P_14_1, faktura.P_13_2, faktura.P_14_2 };
    }
}
