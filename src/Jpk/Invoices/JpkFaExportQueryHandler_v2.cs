/*
 * Produces the JPK_FA invoice export for a date range and currency. Handle checks the query, reads
 * the main branch once to build the header and the seller, and fetches the invoices through the
 * invoice query handler with an AutoMapper-mapped query. The invoice rows, line rows and both
 * control totals are then built from that one array. The seller object has to be built before the
 * invoices, because every invoice copies its name, address and NIP. An invoice type or tax rate
 * that does not parse into the schema enums aborts the whole export with JpkExportFailedException.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AutoMapper;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integrations.Jpk.Definitions.Exceptions;
using DalraRo.Integrations.Jpk.Definitions.Mappings;
using DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa2;
using JPK = DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa2.JPK;
using SelroTro.Ogolne;
using SelroTro.Ogolne.Consts;
using SelroTro.Ogolne.Extensions;
using SelroTro.Ogolne.Integracje.Accounting.Jpk;
using SelroTro.Ogolne.Utilities;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Invoices
{
    public class JpkFaExportQueryHandler_v2 : IJpkFaExportQueryHandler<JPK>
    {
        private readonly IMainBranchRepository _mainBranchRepository;
        private readonly IJpkInvoiceQueryHandler _jpkInvoiceQueryHandler;
        private readonly IMapper _mapper;

        private const sbyte WariantFormularza = 2;
        private const sbyte CelZlozenia = 1;

        /// <summary>
        /// The pattern accepts exactly ten digits where the first is 1-9 and the second and third
        /// are not both zero. For example, 1234567890 matches, while 1000000000 fails on the "00"
        /// in positions two and three.
        /// </summary>
        private readonly Regex _nipRegex = new Regex(@"^[1-9]((\d[1-9])|([1-9]\d))\d{7}$");

        public JpkFaExportQueryHandler_v2(IMainBranchRepository mainBranchRepository, IJpkInvoiceQueryHandler jpkInvoiceQueryHandler, IMapper mapper)
        {
            _mainBranchRepository = mainBranchRepository;
            _jpkInvoiceQueryHandler = jpkInvoiceQueryHandler;
            _mapper = mapper;
        }

        public JPK Handle(ExportJpkFaQuery query)
        {
            // Equal dates pass the check, so a single-day range is allowed.
            if (query.DateFrom > query.DateTo)
            {
                throw new ArgumentException("Date from is greater than date to.", nameof(query.DateFrom));
            }
            // A currency id of zero is treated as missing.
            if (query.CurrencyId == 0)
            {
                throw new ArgumentNullException(nameof(query.CurrencyId));
            }
            DaneCentraliDto daneCentrali = _mainBranchRepository.Query();
            JPKNaglowek naglowek = UzupelnijNaglowek(query, daneCentrali);
            JPKPodmiot1 podatnik = UzupelnijPodmiot(daneCentrali);
            // The invoice array is enumerated separately by each of the four builders that follow.
            var daneFaktur = _jpkInvoiceQueryHandler.Handle(_mapper.Map<JpkInvoicesQuery>(query));
            // UzupelnijFaktury returns a lazy Select. Its per-invoice work, including any parse
            // exception from GetRodzajFaktury, runs only when ToArray is called inside the object
            // initialiser below.
            var faktury = UzupelnijFaktury(daneFaktur, podatnik);
            // Two invoices with totals 100 and 23.5 give LiczbaFaktur "2" and WartoscFaktur 123.5.
            var fakturaCtrl = UzupelnijSumyKontrolneFaktury(daneFaktur);
            var wierszeFaktur = UzupelnijWierszeFaktur(daneFaktur);
            var wierszeFakturaCtrl = UzupelnijSumyKontrolneWierszyFaktur(daneFaktur);
            return new JPK
            {
                Naglowek = naglowek,
                Podmiot1 = podatnik,
                Faktura = faktury.ToArray(),
                FakturaCtrl = fakturaCtrl,
                FakturaWiersz = wierszeFaktur.ToArray(),
                FakturaWierszCtrl = wierszeFakturaCtrl,
                StawkiPodatku = new JPKStawkiPodatku()
            };
        }

        private static JPKNaglowek UzupelnijNaglowek(ExportJpkFaQuery query, DaneCentraliDto daneCentrali)
        {
            // Any failure to parse the currency symbol is ignored and leaves the default
            // currCode_Type.
            Enum.TryParse(query.CurrencySymbol, out currCode_Type currency);
            // This lookup uses the UrzedySkarbowe_v2 table, and a missing or unknown code raises a
            // configuration error naming the value.
            if (!UrzedySkarbowe_v2.KodyUrzedowSkarbowych.TryGetValue(daneCentrali.KodUrzedu ?? string.Empty,
                    out TKodUS kodUrzedu))
            {
                throw new ConfigurationErrorsException(
                    $"Nieprawidłowy kod urzędu skarbowego zdefiniowany dla Centrali [{daneCentrali.KodUrzedu}]. Proszę wybrać prawidłowy kod urzędu skarbowego dla Centrali. [Slowniki > Filie]");
            }

            var naglowek = new JPKNaglowek
            {
                DataOd = query.DateFrom,
                DataDo = query.DateTo,
                KodFormularza = new TNaglowekKodFormularza(),
                WariantFormularza = WariantFormularza,
                CelZlozenia = CelZlozenia,
                DataWytworzeniaJPK = DateTime.Now,
                KodUrzedu = kodUrzedu,
                DomyslnyKodWaluty = currency
            };
            return naglowek;
        }

        private JPKPodmiot1 UzupelnijPodmiot(DaneCentraliDto daneCentrali)
        {
            var podatnik = new JPKPodmiot1
            {
                IdentyfikatorPodmiotu = new TIdentyfikatorOsobyNiefizycznej
                {
                    PelnaNazwa = daneCentrali.PelnaNazwa,
                    NIP = daneCentrali.Nip.NormalizeNip(),
                    REGON = daneCentrali.Regon
                },
                AdresPodmiotu = new TAdresPolski
                {
                    Wojewodztwo = daneCentrali.Adres.Wojewodztwo,
                    Powiat = daneCentrali.Adres.Powiat,
                    Gmina = daneCentrali.Adres.Gmina,
                    Ulica = daneCentrali.Adres.Ulica,
                    NrDomu = daneCentrali.Adres.NrDomu,
                    NrLokalu = daneCentrali.Adres.NrLokalu.IsNotEmpty() ? daneCentrali.Adres.NrLokalu : null,
                    Miejscowosc = daneCentrali.Adres.Miejscowosc,
                    KodPocztowy = daneCentrali.Adres.KodPocztowy,
                    Poczta = daneCentrali.Adres.Poczta
                }
            };
            return podatnik;
        }

        private IEnumerable<JPKFaktura> UzupelnijFaktury(FakturaJpk[] daneFaktur, JPKPodmiot1 podatnik)
        {
            var faktury = daneFaktur.Select(f =>
            {
                // The country prefix is read from the raw NIP before normalisation, and both
                // values feed the P_5A and P_5B decisions below.
                var podmiotKrajowy = ExtractCountryCodePrefixFromNip(f.Nabywca.NIP);
                var nipPodmiotu = f.Nabywca.NIP.NormalizeNip();
                // Only a domestic buyer whose normalised NIP passes the ten-digit pattern gets
                // P_5B; every other buyer has it omitted.
                var exportNip = ShouldExportNip(f.Nabywca, nipPodmiotu);
                return new JPKFaktura
                {
                    P_1 = f.DataWystawienia,
                    P_2A = f.NumerFaktury,
                    P_3A = f.Nabywca?.Nazwa,
                    P_3B = GetAdresPodmiotu(f.Nabywca),
                    P_3C = podatnik.IdentyfikatorPodmiotu.PelnaNazwa,
                    P_3D = GetAdresPodatnika(podatnik),
                    P_4A =
                        MSCountryCode_Type
                            .PL,
                    P_4B = podatnik.IdentyfikatorPodmiotu.NIP,
                    P_5ASpecified = ShouldExportCountryPrefix(f, podmiotKrajowy),
                    P_5A = podmiotKrajowy,
                    P_5B = exportNip ? nipPodmiotu : null,
                    P_6 = f.DataWystawienia,
                    P_6Specified = true,
                    P_13_1 = f.StawkaPodstawowaSumaNetto,
                    P_14_1 = f.StawkaPodstawowaKwotaPodatku,
                    P_13_2 = f.StawkaObnizonaPierwsza_SumaNetto,
                    P_14_2 = f.StawkaObnizonaPierwsza_KwotaPodatku,
                    P_13_3 = f.StawkaObnizonaDruga_SumaNetto,
                    P_14_3 = f.StawkaObnizonaDruga_KwotaPodatku,
                    P_13_6 = f.StawkaZero_SumaNetto,
                    P_13_6Specified = f.StawkaZero_SumaNetto != decimal.Zero,
                    P_13_7 = f.SprzedazZwolniona_Suma,
                    P_13_7Specified = f.SprzedazZwolniona_Suma != decimal.Zero,
                    P_15 = f.KwotaNaleznosciOgolem,
                    P_16 = f.MetodaKasowa,
                    P_17 = f.Samofakturowanie,
                    P_18 = f.OdwrotneObciazenie,
                    P_19 = f.ZwolnienieOdPodatku,
                    P_19A = f.ZwolnienieOdPodatku_Ustawa,
                    P_19B = f.ZwolnienieOdPodatku_Dyrektywa,
                    P_19C = f.ZwolnienieOdPodatku_InnaPodstawa,
                    P_22A = DateTime.Parse("1900-01-01"),
                    P_23 = f.WewnatrzwspolnotowaTransakcjaTrojstronna,
                    P_106E_2 = f.UslugiTurystyki,
                    P_106E_3 = f.TowaryUzywaneSztukaAntyki,
                    P_106E_3A = f.TowaryUzywaneSztukaAntyki_ProceduraMarzy,
                    RodzajFaktury = GetRodzajFaktury(f),
                    NrFaKorygowanej = f.NrFaKorygowanej,
                    PrzyczynaKorekty = GetPrzyczynaKorekty(f),
                    OkresFaKorygowanej = GetOkresFaKorygowanej(f),
                };
                
            });
            return faktury;
        }

        /// <summary>
        /// A NIP with no leading letters yields the enum default, so this returns false even for a
        /// domestic buyer.
        /// </summary>
        private static bool ShouldExportCountryPrefix(FakturaJpk f, MSCountryCode_Type countryPrefix)
        {
            return ContractorType.Krajowy.EqualsString(f.Nabywca.KontrahentRodzaj) && countryPrefix != default(MSCountryCode_Type);
        }

        private bool ShouldExportNip(DanePodmiotuDto nabywca, string normalizedNip)
        {
            return ContractorType.Krajowy.EqualsString(nabywca.KontrahentRodzaj) && _nipRegex.IsMatch(normalizedNip);
        }

        private JPKFakturaCtrl UzupelnijSumyKontrolneFaktury(FakturaJpk[] daneFaktur)
        {
            return new JPKFakturaCtrl { LiczbaFaktur = daneFaktur.Length.ToString(), WartoscFaktur = daneFaktur.Sum(f => f.KwotaNaleznosciOgolem) };
        }

        private IEnumerable<JPKFakturaWiersz> UzupelnijWierszeFaktur(FakturaJpk[] daneFaktur)
        {
            // Lines from all invoices are flattened in invoice order. Each optional field is
            // flagged as present, so zero discounts and prices are still written.
            return daneFaktur.SelectMany(f => f.Wiersze).Select(w => new JPKFakturaWiersz
            {
                P_2B = w.NumerFaktury,
                P_7 = w.NazwaTowaru,
                P_8A = w.Miara,
                P_8BSpecified = true,
                P_8B = w.Quantity.Quantity,
                P_9ASpecified = true,
                P_9A = w.EntryUnitPrice.NetPriceAfterSkonto,
                P_9BSpecified = true,
                P_9B = w.EntryUnitPrice.GrossPriceAfterSkonto,
                P_10Specified = true,
                P_10 = w.KwotaRabatu,
                P_11Specified = true,
                P_11 = w.EntryWorth.NetWorth,
                P_11ASpecified = true,
                P_11A = w.EntryWorth.GrossWorth,
                P_12Specified = true,
                P_12 = GetStawkaPodatku(w)
            }).ToArray();
        }

        /// <summary>
        /// The line control total counts every line across all invoices and sums their net worth,
        /// not their gross worth.
        /// </summary>
        private JPKFakturaWierszCtrl UzupelnijSumyKontrolneWierszyFaktur(FakturaJpk[] daneFaktur)
        {
            return new JPKFakturaWierszCtrl
            {
                LiczbaWierszyFaktur = daneFaktur.SelectMany(f => f.Wiersze).Count().ToString(),
                WartoscWierszyFaktur = daneFaktur.SelectMany(f => f.Wiersze).Sum(w => w.EntryWorth.NetWorth)
            };
        }

        /// <summary>
        /// Street first, then postcode, town and country, each added with a leading space only when
        /// non-empty. For example, street S, postcode C, town T and an empty country give "S C T".
        /// An empty street leaves a leading space.
        /// </summary>
        private static string GetAdresPodmiotu(DanePodmiotuDto podmiot)
        {
            return new StringBuilder()
                .Append($"{podmiot.Ulica}")
                .Append($"{(string.IsNullOrEmpty(podmiot.KodPocztowy) ? "" : $" {podmiot.KodPocztowy}")}")
                .Append($"{(string.IsNullOrEmpty(podmiot.Miejscowosc) ? "" : $" {podmiot.Miejscowosc}")}")
                .Append($"{(string.IsNullOrEmpty(podmiot.Panstwo) ? "" : $" {podmiot.Panstwo}")}")
                .ToString();
        }

        /// <summary>
        /// House number follows after a space and flat number after a slash, then postcode and post
        /// office; the town field is not used. Street U, house 5, flat 2, code K and post office P
        /// give "U 5/2 K P".
        /// </summary>
        private static string GetAdresPodatnika(JPKPodmiot1 podatnik)
        {
            return new StringBuilder()
                .Append($"{podatnik.AdresPodmiotu.Ulica}")
                .Append($"{(string.IsNullOrEmpty(podatnik.AdresPodmiotu.NrDomu) ? "" : $" {podatnik.AdresPodmiotu.NrDomu}")}")
                .Append($"{(string.IsNullOrEmpty(podatnik.AdresPodmiotu.NrLokalu) ? "" : $"/{podatnik.AdresPodmiotu.NrLokalu}")}")
                .Append($"{(string.IsNullOrEmpty(podatnik.AdresPodmiotu.KodPocztowy) ? "" : $" {podatnik.AdresPodmiotu.KodPocztowy}")}")
                .Append($"{(string.IsNullOrEmpty(podatnik.AdresPodmiotu.Poczta) ? "" : $" {podatnik.AdresPodmiotu.Poczta}")}")
                .ToString();
        }

        private MSCountryCode_Type ExtractCountryCodePrefixFromNip(string nipPodmiotu)
        {
            // Hyphens and spaces are stripped, and a null NIP is treated as empty.
            var nipSanitized = Regex.Replace(string.IsNullOrEmpty(nipPodmiotu) ? string.Empty : nipPodmiotu, "[- ]", string.Empty);
            // Only two uppercase letters at the very start count as a prefix, so a lowercase
            // prefix yields no match.
            var countryCodeRegex = new Regex("^(?<CountryCode>[A-Z]{2})");
            // No match gives an empty group value, TryParse then fails, and the enum default is
            // returned.
            Enum.TryParse(countryCodeRegex.Match(nipSanitized).Groups["CountryCode"].Value, out MSCountryCode_Type countryCode);
            return countryCode;
        }

        private JPKFakturaRodzajFaktury GetRodzajFaktury(FakturaJpk faktura)
        {
            try
            {
                // The invoice type string must exactly match a member name of
                // JPKFakturaRodzajFaktury. Any parse failure, including null, is rethrown as
                // JpkExportFailedException with the original as inner exception.
                return (JPKFakturaRodzajFaktury)Enum.Parse(typeof(JPKFakturaRodzajFaktury), faktura.RodzajFaktury);
            }
            catch (Exception e)
            {
                throw new JpkExportFailedException($"Invalid source data - invoice type can not be parsed into JPK dictionary format.", e);
            }
        }

        private JPKFakturaWierszP_12 GetStawkaPodatku(FakturaWierszJpk wiersz)
        {
            try
            {
                // Exempt lines map to "zw"; other lines map to "Item" plus the string form of
                // PercentVat, so a rate of 23 gives "Item23". Any rate without a matching member
                // aborts the export.
                return (JPKFakturaWierszP_12)Enum.Parse(typeof(JPKFakturaWierszP_12), wiersz.IsSprzedazZwolniona ? "zw" : $"Item{wiersz.EntryWorth.PercentVat}");
            }
            catch (Exception e)
            {
                throw new JpkExportFailedException($"Invalid source data - tax rate can not be parsed into JPK dictionary format.", e);
            }
        }

        private string GetPrzyczynaKorekty(FakturaJpk faktura)
        {
            // Regular invoices carry no correction reason, and null leaves the element empty.
            if (faktura.IsZwyklaFaktura)
            {
                return null;
            }

            string prefix = "Korekta";
            // Each one-letter code selects a label, and an unknown or null code falls back to
            // "Korekta". Code "C" with title T yields "Cena T". A null title leaves a trailing
            // space.
            switch (faktura.PrzyczynaKorekty)
            {
                case "Z": prefix = "Zwrot"; break;
                case "C": prefix = "Cena"; break;
                case "B": prefix = "Braki"; break;
                case "R": prefix = "Reklamacja"; break;
                case "P": prefix = "Potwierdzanie dostaw"; break;
                case "K": prefix = "Regenerki"; break;
                default: prefix = "Korekta"; break;
            }
            return $"{prefix} {faktura.TytulKorekty}";
        }

        private string GetOkresFaKorygowanej(FakturaJpk faktura)
        {
            // A missing original-invoice date yields null. Otherwise the "y" pattern in pl-PL
            // culture gives a month-name-and-year period.
            if (faktura.DataWystawieniaFaKorygowanej != null)
            {
                var dateFaKorygowanej = faktura.DataWystawieniaFaKorygowanej.ToDateTime();
                return dateFaKorygowanej.ToString("y", new System.Globalization.CultureInfo("pl-PL"));
            }

            return null;
        }
    }
}
