/*
 * Builds a monthly JPK_V7M document, with its register and declaration parts, for one year and
 * month. Handle turns the month into a first-to-last-day range and fetches invoices and orders for
 * it through the two query handlers, filtered by one currency id. It then fills the header and
 * taxpayer from the main-branch record. StworzEwidencja turns each invoice into a numbered sales
 * row and each order into a numbered purchase row, and totals the tax in the control sections. The
 * declaration part is built from fixed values that do not depend on the fetched data.
 */
using DalraRo.Integracje.Exports.Accounting.Jpk.Order;
using System;
using System.Collections.Generic;
using System.Configuration;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers;
using SelroTro.Ogolne.Utilities;
using DalraRo.Integrations.Jpk.Definitions.Mappings;
using DalraRo.Integrations.Jpk.Definitions.Queries;
using DalraRo.Integrations.Jpk.Definitions.Xml;
using DalraRo.Integrations.Jpk.Definitions.Xml.JPK_V7M;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;
using DalraRo.Integrations.Jpk.Definitions.Dto;
namespace DalraRo.Integracje.Exports.Accounting.Jpk.Invoices
{
    /// <summary>
    /// Assembles a JPK object in memory from injected data sources; it holds no state between calls
    /// other than the three dependencies, so one instance can serve repeated Handle calls.
    /// </summary>
    public class ExportJpkV7MQueryHandler
    {
        /// <summary>
        /// Source of the main-branch record, which supplies the tax office code, full name, NIP and
        /// email.
        /// </summary>
        private readonly IMainBranchRepository _mainBranchRepository;
        private readonly IJpkInvoiceQueryHandler _jpkInvoiceQueryHandler;
        private readonly IJpkOrderQueryHandler _jpkOrderQueryHandler;

        /// <summary>
        /// Stores the dependencies as given; none of them is checked here, so a missing one only
        /// fails when Handle first uses it.
        /// </summary>
        public ExportJpkV7MQueryHandler(IMainBranchRepository mainBranchRepository, IJpkInvoiceQueryHandler jpkInvoiceQueryHandler, IJpkOrderQueryHandler jpkOrderQueryHandler)
        {
            _mainBranchRepository = mainBranchRepository;
            _jpkInvoiceQueryHandler = jpkInvoiceQueryHandler;
            _jpkOrderQueryHandler = jpkOrderQueryHandler;
        }

        /// <summary>
        /// Form variant and submission purpose written into the document header by
        /// UzupelnijNaglowek.
        /// </summary>
        public const SByte Wariant_Formularza = 1;
        public const SByte Cel_Zlozenia = 1;
        public const string Cel_Zlozenia_Pozycja = "P_7";
        public const string Date_Format = "RRRR-MM-DDTGG:MM:SS";
        public const string Zero = "0";
        /// <summary>
        /// Form variant for the declaration header, used by StworzJPKDeklaracjaNaglowek; Zero above
        /// is the text written into P_38 and P_51.
        /// </summary>
        public const SByte Wariant_Formularza_Deklaracja = 21;

        /// <summary>
        /// Runs the whole export: fetch the branch data, fetch the month's invoices and orders,
        /// then build the header, taxpayer, register and declaration in that order and return the
        /// filled JPK.
        /// </summary>
        public JPK Handle(ExportJpkV7MgQuery query)
        {
            // Read once and passed to every builder below, so all parts of the document describe
            // the same branch data.
            var mainBranchData = _mainBranchRepository.Query();
            var jpkInvoicesQuery = new JpkInvoicesQuery();
            var jpkOrdersQuery = new JpkOrdersQuery();
            // A month outside 1..12, or a year DateTime cannot represent, makes the DateTime
            // constructor throw before any data is fetched.
            var monthStart = new DateTime(query.Year, query.Month, 1);
            // DaysInMonth gives the last day, e.g. month 2 of a leap year yields day 29; the value
            // carries no time of day, so it is midnight at the start of that day.
            var monthEnd = new DateTime(query.Year, query.Month, DateTime.DaysInMonth(query.Year, query.Month));
            jpkInvoicesQuery.DateFrom = monthStart;
            jpkInvoicesQuery.DateTo = monthEnd;
            jpkOrdersQuery.DateFrom = monthStart;
            jpkOrdersQuery.DateTo = monthEnd;
            // Both queries use the same currency id, so sales and purchase rows come from one
            // currency.
            jpkOrdersQuery.CurrencyId = 1;
            jpkInvoicesQuery.CurrencyId = 1;

            // Both queries run before the header is built, so an invalid tax office code is only
            // reported after this data has been loaded.
            var fakturyJpk = _jpkInvoiceQueryHandler.Handle(jpkInvoicesQuery);
            var zamowieniaJpk = _jpkOrderQueryHandler.Handle(jpkOrdersQuery);

            var jpk = new JPK();
            jpk.Naglowek = UzupelnijNaglowek(query, mainBranchData);
            jpk.Podmiot1 = UzupelnijPodmiot(mainBranchData);
            // Register rows and their control totals are computed here; the declaration built next
            // does not read these totals.
            jpk.Ewidencja = StworzEwidencja(mainBranchData, fakturyJpk, zamowieniaJpk, jpk.Podmiot1);
            jpk.Deklaracja = StworzDeklaracje();
            return jpk;
        }

        /// <summary>
        /// Builds the document header; the tax office code from the branch must resolve through
        /// UrzedySkarbowe.KodyUrzedowSkarbowych, or the export stops with an exception.
        /// </summary>
        private JPKNaglowek UzupelnijNaglowek(ExportJpkV7MgQuery query, DaneCentraliDto daneCentrali)
        {
            TKodUS kodUrzedu;
            SByte wariantFormularza = Wariant_Formularza;
            SByte celZlozenia = (SByte)Cel_Zlozenia;

            // A null code is swapped for an empty string before the lookup.
            if (!UrzedySkarbowe.KodyUrzedowSkarbowych.TryGetValue(daneCentrali.KodUrzedu ?? String.Empty, out kodUrzedu))
            {
                // The message quotes the configured code as stored, so an empty or null code shows
                // as empty brackets.
                throw new ConfigurationErrorsException("Nieprawidłowy kod urzędu skarbowego zdefiniowany dla Centrali [" + daneCentrali.KodUrzedu + "]. Proszę wybrać prawidłowy kod urzędu skarbowego dla Centrali. [Slowniki > Filie]");
            }

            var kodFormularza = new TNaglowekKodFormularza();
            return new JPKNaglowek
            {
                KodFormularza = new TNaglowekKodFormularza(),
                WariantFormularza = wariantFormularza,
                CelZlozenia = new TNaglowekCelZlozenia
                {
                    Value = celZlozenia,
                },
                DataWytworzeniaJPK = DateTime.Now,
                KodUrzedu = kodUrzedu,
                Miesiac = (SByte)query.Month,
                Rok = query.Year.ToString()
            };
        }

        /// <summary>
        /// Describes the taxpayer as a non-natural person without an address, taking name and email
        /// as stored and passing the NIP through NipNormalizeUtility.
        /// </summary>
        private JPKPodmiot1 UzupelnijPodmiot(DaneCentraliDto mainBranchData)
        {
            var podmiotDowolnyBezAdresu = new JPKPodmiot1
            {
                Item = new TPodmiotDowolnyBezAdresuOsobaNiefizyczna
                {
                    PelnaNazwa = mainBranchData.PelnaNazwa,
                    NIP = NipNormalizeUtility.NormalizeNip(mainBranchData.Nip),
                    Email = mainBranchData.Email
                }
            };
            return podmiotDowolnyBezAdresu;
        }

        /// <summary>
        /// Marks at most one GTU flag on the row for a given code: cases run from 13 down to 01 and
        /// stop at the first substring match. A code containing both "13" and "01" therefore sets
        /// only GTU_13. Null or empty codes leave the row unchanged.
        /// </summary>
        private void UstawGTU(JPKEwidencjaSprzedazWiersz jPKEwidencjaSprzedazWiersz, string GTUZnacznik)
        {
            if (String.IsNullOrEmpty(GTUZnacznik))
            {
                return;
            }

            switch (GTUZnacznik)
            {
                // Contains is a substring test, so any code holding "13" anywhere, such as a
                // prefixed form, matches this case.
                case string _ when GTUZnacznik.Contains("13"):
                    jPKEwidencjaSprzedazWiersz.GTU_13 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_13Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("12"):
                    jPKEwidencjaSprzedazWiersz.GTU_12 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_12Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("11"):
                    jPKEwidencjaSprzedazWiersz.GTU_11 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_11Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("10"):
                    jPKEwidencjaSprzedazWiersz.GTU_10 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_10Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("09"):
                    jPKEwidencjaSprzedazWiersz.GTU_09 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_09Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("08"):
                    jPKEwidencjaSprzedazWiersz.GTU_08 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_08Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("07"):
                    jPKEwidencjaSprzedazWiersz.GTU_07 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_07Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("06"):
                    jPKEwidencjaSprzedazWiersz.GTU_06 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_06Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("05"):
                    jPKEwidencjaSprzedazWiersz.GTU_05 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_05Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("04"):
                    jPKEwidencjaSprzedazWiersz.GTU_04 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_04Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("03"):
                    jPKEwidencjaSprzedazWiersz.GTU_03 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_03Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("02"):
                    jPKEwidencjaSprzedazWiersz.GTU_02 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_02Specified = true;
                    break;
                case string _ when GTUZnacznik.Contains("01"):
                    jPKEwidencjaSprzedazWiersz.GTU_01 = 1;
                    jPKEwidencjaSprzedazWiersz.GTU_01Specified = true;
                    break;
            }
        }

        /// <summary>
        /// Sets the procedure flag whose name matches the invoice's sales code exactly, including
        /// case and spaces; a code that matches no case, including null, leaves every procedure
        /// flag unset.
        /// </summary>
        private void OznaczProcedury(JPKEwidencjaSprzedazWiersz jPKEwidencjaSprzedazWiersz, FakturaJpk fakturaJpk)
        {
            string kodSprzedazy = fakturaJpk.KodSprzedazy;
            switch (kodSprzedazy)
            {
                case "SW":
                    jPKEwidencjaSprzedazWiersz.SWSpecified = true;
                    jPKEwidencjaSprzedazWiersz.SW = 1;
                    break;
                case "EE":
                    jPKEwidencjaSprzedazWiersz.EESpecified = true;
                    jPKEwidencjaSprzedazWiersz.EE = 1;
                    break;
                case "TP":
                    jPKEwidencjaSprzedazWiersz.TPSpecified = true;
                    jPKEwidencjaSprzedazWiersz.TP = 1;
                    break;
                case "TT WNT":
                    jPKEwidencjaSprzedazWiersz.TT_WNTSpecified = true;
                    jPKEwidencjaSprzedazWiersz.TT_WNT = 1;
                    break;
                case "TT D":
                    jPKEwidencjaSprzedazWiersz.TT_DSpecified = true;
                    jPKEwidencjaSprzedazWiersz.TT_D = 1;
                    break;
                case "MR T":
                    jPKEwidencjaSprzedazWiersz.MR_TSpecified = true;
                    jPKEwidencjaSprzedazWiersz.MR_T = 1;
                    break;
                case "MR UZ":
                    jPKEwidencjaSprzedazWiersz.MR_UZSpecified = true;
                    jPKEwidencjaSprzedazWiersz.MR_UZ = 1;
                    break;
                case "I42":
                    jPKEwidencjaSprzedazWiersz.I_42Specified = true;
                    jPKEwidencjaSprzedazWiersz.I_42 = 1;
                    break;
                case "I63":
                    jPKEwidencjaSprzedazWiersz.I_63Specified = true;
                    jPKEwidencjaSprzedazWiersz.I_63 = 1;
                    break;
                case "B SPV":
                    jPKEwidencjaSprzedazWiersz.B_SPVSpecified = true;
                    jPKEwidencjaSprzedazWiersz.B_SPV = 1;
                    break;
                case "B SPV DOSTAWA":
                    jPKEwidencjaSprzedazWiersz.B_SPV_DOSTAWASpecified = true;
                    jPKEwidencjaSprzedazWiersz.B_SPV_DOSTAWA = 1;
                    break;
                case "B MPV PROWIZJA":
                    jPKEwidencjaSprzedazWiersz.B_MPV_PROWIZJASpecified = true;
                    jPKEwidencjaSprzedazWiersz.B_MPV_PROWIZJA = 1;
                    break;
                case "MPP":
                    jPKEwidencjaSprzedazWiersz.MPPSpecified = true;
                    jPKEwidencjaSprzedazWiersz.MPP = 1;
                    break;
            }
        }

        /// <summary>
        /// Builds one sales row from an invoice; number is the 1-based position assigned by
        /// StworzEwidencja and is written as text.
        /// </summary>
        private JPKEwidencjaSprzedazWiersz StworzSprzedazWiersz(DaneCentraliDto mainBranchData, FakturaJpk fakturaJpk, int number)
        {
            var jPKEwidencjaSprzedazWiersz = new JPKEwidencjaSprzedazWiersz();

            jPKEwidencjaSprzedazWiersz.LpSprzedazy = number.ToString();
            jPKEwidencjaSprzedazWiersz.NazwaKontrahenta = fakturaJpk.Nabywca.Nazwa;
            // The buyer NIP is copied as is, unlike the taxpayer NIP; a null NIP is written as the
            // literal "Brak".
            jPKEwidencjaSprzedazWiersz.NrKontrahenta = fakturaJpk.Nabywca.NIP != null ? fakturaJpk.Nabywca.NIP : "Brak";
            jPKEwidencjaSprzedazWiersz.DowodSprzedazy = fakturaJpk.NumerFaktury;
            jPKEwidencjaSprzedazWiersz.DataWystawienia = fakturaJpk.DataWystawienia;
            // Sale date and document type are marked as not specified, so the row carries only the
            // issue date.
            jPKEwidencjaSprzedazWiersz.DataSprzedazySpecified = false;
            jPKEwidencjaSprzedazWiersz.TypDokumentuSpecified = false;

            // Each invoice line may add one GTU flag; flags add up across lines, and a repeated
            // code just sets the same flag again.
            foreach (var wiersz in fakturaJpk.Wiersze)
            {
                UstawGTU(jPKEwidencjaSprzedazWiersz, wiersz.KodGTU);
            }

            OznaczProcedury(jPKEwidencjaSprzedazWiersz, fakturaJpk);

            // Net amount and tax at the basic rate are always marked specified, so they are
            // written even when zero.
            jPKEwidencjaSprzedazWiersz.K_19 = fakturaJpk.StawkaPodstawowaSumaNetto;
            jPKEwidencjaSprzedazWiersz.K_19Specified = true;
            jPKEwidencjaSprzedazWiersz.K_20 = fakturaJpk.StawkaPodstawowaKwotaPodatku;
            jPKEwidencjaSprzedazWiersz.K_20Specified = true;

            return jPKEwidencjaSprzedazWiersz;
        }

        /// <summary>
        /// Builds one purchase row from an order; numer is the 1-based position from
        /// StworzEwidencja. Supplier name and NIP are read from the order's Nabywca object.
        /// </summary>
        private JPKEwidencjaZakupWiersz StworzZakupWiersz(DaneCentraliDto mainBranchData, ZamowienieJpk zamowienieJpk, int numer)
        {
            var jPKEwidencjaZakupWiersz = new JPKEwidencjaZakupWiersz();

            jPKEwidencjaZakupWiersz.LpZakupu = numer.ToString();
            jPKEwidencjaZakupWiersz.NazwaDostawcy = zamowienieJpk.Nabywca.Nazwa;
            jPKEwidencjaZakupWiersz.NrDostawcy = zamowienieJpk.Nabywca.NIP;
            jPKEwidencjaZakupWiersz.DowodZakupu = zamowienieJpk.NumerFaktury;
            jPKEwidencjaZakupWiersz.DataZakupu = zamowienieJpk.DataFaktury;
            // Only the calendar dates are compared, so two times on the same day count as equal
            // and no receipt date is written; otherwise DataWystawienia becomes the receipt date.
            if (zamowienieJpk.DataWystawienia.Date != zamowienieJpk.DataFaktury.Date)
            {
                jPKEwidencjaZakupWiersz.DataWplywu = zamowienieJpk.DataWystawienia;
                jPKEwidencjaZakupWiersz.DataWplywuSpecified = true;
            }
            // Net and VAT amounts are always marked specified.
            jPKEwidencjaZakupWiersz.K_42 = zamowienieJpk.Netto;
            jPKEwidencjaZakupWiersz.K_42Specified = true;
            jPKEwidencjaZakupWiersz.K_43 = zamowienieJpk.Vat;
            jPKEwidencjaZakupWiersz.K_43Specified = true;

            return jPKEwidencjaZakupWiersz;
        }

        /// <summary>
        /// Sums output tax over rows whose document type is not TDowoduSprzedazy.Item2. K_16 to
        /// K_32 are added whether or not they are marked specified. K_33 and K_34 are added and
        /// K_35 and K_36 are subtracted only when specified. For example, K_20 = 230 with K_35
        /// specified as 30 gives 200.
        /// </summary>
        private decimal ObliczPodatekNaleznySprzedaz(ICollection<JPKEwidencjaSprzedazWiersz> jPKEwidencjaSprzedazWierszs)
        {
            decimal value;
            value = decimal.Zero;

            foreach (JPKEwidencjaSprzedazWiersz jPKEwidencjaSprzedazWiersz in jPKEwidencjaSprzedazWierszs)
            {
                if (!jPKEwidencjaSprzedazWiersz.TypDokumentu.Equals(TDowoduSprzedazy.Item2))
                {
                    value += jPKEwidencjaSprzedazWiersz.K_16;
                    value += jPKEwidencjaSprzedazWiersz.K_18;
                    value += jPKEwidencjaSprzedazWiersz.K_20;
                    value += jPKEwidencjaSprzedazWiersz.K_24;
                    value += jPKEwidencjaSprzedazWiersz.K_26;
                    value += jPKEwidencjaSprzedazWiersz.K_28;
                    value += jPKEwidencjaSprzedazWiersz.K_30;
                    value += jPKEwidencjaSprzedazWiersz.K_32;

                    if (jPKEwidencjaSprzedazWiersz.K_33Specified)
                    {
                        value += jPKEwidencjaSprzedazWiersz.K_33;
                    }
                    if (jPKEwidencjaSprzedazWiersz.K_34Specified)
                    {
                        value += jPKEwidencjaSprzedazWiersz.K_34;
                    }
                    if (jPKEwidencjaSprzedazWiersz.K_35Specified)
                    {
                        value -= jPKEwidencjaSprzedazWiersz.K_35;
                    }
                    if (jPKEwidencjaSprzedazWiersz.K_36Specified)
                    {
                        value -= jPKEwidencjaSprzedazWiersz.K_36;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Sums input tax over all purchase rows: K_41 and K_43 to K_47, ignoring their Specified
        /// flags; K_42, the net amount, is left out. Two rows each with K_43 = 46 and the other
        /// fields zero give 92.
        /// </summary>
        private decimal ObliczPodatekNaliczonyZakup(ICollection<JPKEwidencjaZakupWiersz> jPKEwidencjaSprzedazWierszs)
        {
            decimal value;
            value = decimal.Zero;

            foreach (JPKEwidencjaZakupWiersz jPKEwidencjaZakupWiersz in jPKEwidencjaSprzedazWierszs)
            {
                value += jPKEwidencjaZakupWiersz.K_41;
                value += jPKEwidencjaZakupWiersz.K_43;
                value += jPKEwidencjaZakupWiersz.K_44;
                value += jPKEwidencjaZakupWiersz.K_45;
                value += jPKEwidencjaZakupWiersz.K_46;
                value += jPKEwidencjaZakupWiersz.K_47;
            }

            return value;
        }
        /// <summary>
        /// Builds the register: sales rows from invoices and purchase rows from orders, each
        /// numbered in input order. Each control section gets the row count as text and the tax
        /// total from the matching Oblicz method. Empty input arrays give empty row arrays with
        /// counts "0" and totals 0.
        /// </summary>
        private JPKEwidencja StworzEwidencja(DaneCentraliDto mainBranchData, FakturaJpk[] fakturyJpk, ZamowienieJpk[] zamowienieJpks, JPKPodmiot1 podatnik)
        {
            var jPKEwidencjaSprzedazWierszs = new List<JPKEwidencjaSprzedazWiersz>();

            int i = 1;
            // Control sections are created up front with zero values so they exist even before any
            // row is added.
            var jPKEwidencja = new JPKEwidencja
            {
                SprzedazCtrl = new JPKEwidencjaSprzedazCtrl
                {
                    LiczbaWierszySprzedazy = "0",
                    PodatekNalezny = 0
                },
                ZakupCtrl = new JPKEwidencjaZakupCtrl
                {
                    LiczbaWierszyZakupow = "0",
                    PodatekNaliczony = 0
                },
            };
            // The counter is reset to 0 before each loop and incremented before use, so numbering
            // starts at 1 in both loops.
            i = 0;
            foreach (var faktura in fakturyJpk)
            {
                i++;
                jPKEwidencjaSprzedazWierszs.Add(StworzSprzedazWiersz(mainBranchData, faktura, i));
            }
            jPKEwidencja.SprzedazWiersz = jPKEwidencjaSprzedazWierszs.ToArray();
            // Uses the list count, which equals the last row number; the purchase count below uses
            // the counter i, which gives the same figure.
            jPKEwidencja.SprzedazCtrl.LiczbaWierszySprzedazy = jPKEwidencjaSprzedazWierszs.Count.ToString();
            jPKEwidencja.SprzedazCtrl.PodatekNalezny = ObliczPodatekNaleznySprzedaz(jPKEwidencjaSprzedazWierszs);
            var jpkEwidencjaZakupWierszs = new List<JPKEwidencjaZakupWiersz>();
            i = 0;
            foreach (var zamowienie in zamowienieJpks)
            {
                i++;
                jpkEwidencjaZakupWierszs.Add(StworzZakupWiersz(mainBranchData, zamowienie, i));
            }
            jPKEwidencja.ZakupWiersz = jpkEwidencjaZakupWierszs.ToArray();
            jPKEwidencja.ZakupCtrl.LiczbaWierszyZakupow = i.ToString();
            jPKEwidencja.ZakupCtrl.PodatekNaliczony = ObliczPodatekNaliczonyZakup(jpkEwidencjaZakupWierszs);
            
            return jPKEwidencja;
        }

        /// <summary>
        /// Declaration header with fixed form code, system code, schema version and variant;
        /// nothing here depends on the query or the fetched rows.
        /// </summary>
        private JPKDeklaracjaNaglowek StworzJPKDeklaracjaNaglowek()
        {
            return new JPKDeklaracjaNaglowek
            {
                KodFormularzaDekl = new JPKDeklaracjaNaglowekKodFormularzaDekl
                {
                    kodPodatku = "VAT",
                    kodSystemowy = "VAT-7 (21)",
                    rodzajZobowiazania = "Z",
                    Value = TKodFormularzaVAT7.VAT_7,
                    wersjaSchemy = "1-2E"
                },
                WariantFormularzaDekl = Wariant_Formularza_Deklaracja
            };
        }

        /// <summary>
        /// Only P_38 and P_51 are filled, both with the Zero text constant, regardless of the
        /// register totals.
        /// </summary>
        private JPKDeklaracjaPozycjeSzczegolowe StworzJPKDeklaracjaPozycjeSzczegolowe()
        {
            return new JPKDeklaracjaPozycjeSzczegolowe
            {
                P_38 = Zero,
                P_51 = Zero
            };
        }

        /// <summary>
        /// Combines the fixed declaration header, the Pouczenia value 1 and the detailed positions
        /// into the declaration part of the document.
        /// </summary>
        private JPKDeklaracja StworzDeklaracje()
        {
            return new JPKDeklaracja
            {
                Naglowek = StworzJPKDeklaracjaNaglowek(),
                Pouczenia = 1,
                PozycjeSzczegolowe = StworzJPKDeklaracjaPozycjeSzczegolowe()
            };
        }
    }
}
