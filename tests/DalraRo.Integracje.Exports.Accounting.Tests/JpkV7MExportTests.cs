/*
 * Tests the monthly JPK_V7M export. Fake invoice and order repositories are fed through
 * ExportJpkV7MQueryHandler for March 2024. The checks cover the header, the sales and purchase
 * rows with their flags, the control totals and the serialized XML. The handler takes the tax
 * office code from MainBranchRepository, sales rows from JpkInvoiceQueryHandler and purchase rows
 * from JpkOrderQueryHandler, and both handlers map through Caller.Mapper. A second test expects an
 * unknown tax office code to throw.
 */
using System;
using System.Configuration;
using System.Linq;
using DalraRo.Integracje.Exports.Accounting.Jpk.Factories;
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integrations.Jpk.Definitions.Queries;
using DalraRo.Integrations.Jpk.Definitions.Xml;
using DalraRo.Integrations.Jpk.Definitions.Xml.JPK_V7M;
using Xunit;

namespace DalraRo.Integracje.Exports.Accounting.Tests
{
    public class JpkV7MExportTests
    {
        /// <summary>
        /// The period is fixed at March 2024, so every date used in the tests must fall in that
        /// month. The kodUrzedu default of "1435" is the code the header assertion expects.
        /// </summary>
        private static JPK Export(InvoiceRepository invoices, OrderRepository orders, string kodUrzedu = "1435") =>
            new ExportJpkV7MQueryHandler(
                    new MainBranchRepository(kodUrzedu),
                    new JpkInvoiceQueryHandler(invoices, new FakturaJpkFactory(Caller.Mapper)),
                    new JpkOrderQueryHandler(orders, new ZamowienieJpkFactory(Caller.Mapper)))
                .Handle(new ExportJpkV7MgQuery { Year = 2024, Month = 3 });

        /// <summary>
        /// Builds a purchase order whose invoice number is "FZ " plus the id. NIP "111" is shared
        /// by every order.
        /// </summary>
        private static ZamowienieDto Order(long id, DateTime issued, DateTime invoiced, decimal net, decimal vat) => new ZamowienieDto
        {
            Id = id, NumerFaktury = "FZ " + id, DataWystawienia = issued, DataFaktury = invoiced, Netto = net, Vat = vat,
            Nabywca = new DanePodmiotuDto { Nazwa = "Dostawca " + id, NIP = "111" }
        };

        [Fact]
        public void Export_gives_the_sales_and_purchase_register_with_flags_and_controls()
        {
            // Invoice 1 has two 23% rows (2 x 100 + 1 x 50 = 250 net) and one 8% row. Its GTU
            // codes come space-separated, with GTU_01 given twice.
            var invoices = new InvoiceRepository()
                .Invoice(1, "FA 1/03/2024", salesCode: "MPP")
                .Row(1, 2m, 100m, 23m, "23%", gtu: "GTU_01")
                .Row(1, 1m, 50m, 23m, "23%", gtu: "GTU_13 GTU_01")
                .Row(1, 1m, 10m, 8m, "8%")
                .Invoice(2, "FA 2/03/2024", buyerNip: null, salesCode: "TT D")
                .Row(2, 1m, 100m, 8m, "8%");
            // Order 1 is issued on its invoice day, only later in the day. Order 2 is issued two
            // days after its invoice date.
            var orders = new OrderRepository();
            orders.Orders.Add(Order(1, new DateTime(2024, 3, 5, 10, 0, 0), new DateTime(2024, 3, 5), 100m, 23m));
            orders.Orders.Add(Order(2, new DateTime(2024, 3, 10), new DateTime(2024, 3, 8), 200m, 16m));

            var jpk = Export(invoices, orders);

            Assert.Equal(TKodUS.Item1435, jpk.Naglowek.KodUrzedu);
            Assert.Equal(("2024", (sbyte)3), (jpk.Naglowek.Rok, jpk.Naglowek.Miesiac));
            Assert.Equal("5260001246", ((TPodmiotDowolnyBezAdresuOsobaNiefizyczna)jpk.Podmiot1.Item).NIP);
            var sales = jpk.Ewidencja.SprzedazWiersz;
            Assert.Equal(new[] { "1", "2" }, sales.Select(x => x.LpSprzedazy));
            Assert.Equal(new[] { "123-456-32-18", "Brak" }, sales.Select(x => x.NrKontrahenta));
            // The 250 net of the 23% rows gives 250 x 23% = 57.50, and the 8% row does not enter
            // K_19 or K_20.
            Assert.Equal((250m, 57.50m), (sales[0].K_19, sales[0].K_20));
            // Invoice 2 has only an 8% row, so both 23% columns stay zero.
            Assert.Equal((0m, 0m), (sales[1].K_19, sales[1].K_20));
            // "GTU_13 GTU_01" is split into two flags, and the repeated GTU_01 still sets just one
            // flag. The "MPP" sales code sets MPPSpecified.
            Assert.True(sales[0].GTU_01Specified && sales[0].GTU_13Specified && sales[0].MPPSpecified);
            Assert.False(sales[0].GTU_02Specified || sales[1].GTU_01Specified || sales[1].MPPSpecified);
            // The "TT D" sales code maps to the TT_D flag.
            Assert.True(sales[1].TT_DSpecified);
            // The control tax equals the first row's K_20, 57.50.
            Assert.Equal(("2", 57.50m), (jpk.Ewidencja.SprzedazCtrl.LiczbaWierszySprzedazy, jpk.Ewidencja.SprzedazCtrl.PodatekNalezny));
            var purchases = jpk.Ewidencja.ZakupWiersz;
            // Only the order whose issue day differs from its invoice day gets a receipt date. The
            // hour on order 1 does not count.
            Assert.Equal(new[] { false, true }, purchases.Select(x => x.DataWplywuSpecified));
            Assert.Equal(new DateTime(2024, 3, 10), purchases[1].DataWplywu);
            // 23 + 16 = 39 of input tax from the two orders.
            Assert.Equal(("2", 39m), (jpk.Ewidencja.ZakupCtrl.LiczbaWierszyZakupow, jpk.Ewidencja.ZakupCtrl.PodatekNaliczony));
            // Caller.Xml serializes the object, so these checks see what the *Specified flags do
            // to the emitted elements.
            var xml = Caller.Xml(jpk).Root;
            Assert.Equal("VAT-7", (string)xml.Descendants("KodFormularzaDekl").Single());
            Assert.Equal("P_7", (string)xml.Descendants("CelZlozenia").Single().Attribute("poz"));
            var row = xml.Descendants("SprzedazWiersz").First();
            // A set flag is written as "1", and unset flags and unused amount columns such as K_16
            // are left out of the XML.
            Assert.Equal("1", (string)row.Element("GTU_13"));
            Assert.Null(row.Element("GTU_02"));
            Assert.Null(row.Element("K_16"));
        }

        [Fact]
        public void Export_refuses_an_unknown_tax_office()
        {
            // Only the tax office code differs from the passing test, so the exception is caused
            // by "9999".
            Assert.Throws<ConfigurationErrorsException>(() => Export(new InvoiceRepository(), new OrderRepository(), "9999"));
        }
    }
}
