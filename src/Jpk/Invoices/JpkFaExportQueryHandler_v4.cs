/*
 * Builds a JPK invoice export structure for a date range. Handle checks the query, reads
 * head-office data once and uses it for both the header and the taxpayer block. It then fetches
 * the invoices through a query that AutoMapper maps from the export query. Invoice records,
 * invoice lines and both control-total blocks are all derived from that one invoice array. The
 * taxpayer block is built before the invoices because each invoice record copies the taxpayer's
 * name, NIP and address from it. Source values that cannot be parsed for invoice type or tax rate
 * are rethrown as JpkExportFailedException.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;
using DalraRo.Integrations.Jpk.Definitions.Exceptions;
using DalraRo.Integrations.Jpk.Definitions.Mappings;
using DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa4;
using DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa4.JPK4_ExtentedClasses;
using AutoMapper;
using SelroTro.Ogolne;
using SelroTro.Ogolne.Consts;
using SelroTro.Ogolne.Extensions;
using SelroTro.Ogolne.Integracje.Accounting.Jpk;
using SelroTro.Ogolne.Utilities;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Invoices
{
    public class JpkFaExportQueryHandler_v4 : IJpkFaExportQueryHandler<JPK>
    {
        private readonly IMainBranchRepository _mainBranchRepository;
        private readonly IJpkInvoiceQueryHandler _jpkInvoiceQueryHandler;
        private readonly IMapper _mapper;

        /// <summary>
        /// Both constants are copied unchanged into every header this handler builds.
        /// </summary>
        private const sbyte WariantFormularza = 4;
        private const sbyte CelZlozenia = 1;
        /// <summary>
        /// Matches exactly ten digits where the first is 1-9 and the second and third are not both
        /// zero. For example, 1234567890 passes and 1004567890 fails. Letters or separators make
        /// the match fail, so it is only applied to already normalised NIPs.
        /// </summary>
        private readonly Regex _nipRegex = new Regex(@"^[1-9]((\d[1-9])|([1-9]\d))\d{7}$");

        public JpkFaExportQueryHandler_v4(
            IMainBranchRepository mainBranchRepository,
            IJpkInvoiceQueryHandler jpkInvoiceQueryHandler,
            IMapper mapper)
        {
            _mainBranchRepository = mainBranchRepository;
            _jpkInvoiceQueryHandler = jpkInvoiceQueryHandler;
            _mapper = mapper;
        }

        public JPK Handle(ExportJpkFaQuery query)
        {
            // Equal dates are accepted; only a reversed range is rejected.
            if (query.DateFrom > query.DateTo)
                throw new ArgumentException("Date from is greater than date to.", nameof(query.DateFrom));
            // A zero currency id counts as missing. CurrencySymbol is not checked here; an
            // unrecognised symbol only falls back to the enum default in UzupelnijFaktury.
            if (query.CurrencyId == 0)
                throw new ArgumentNullException(nameof(query.CurrencyId));

            var daneCentrali = _mainBranchRepository.Query();

            var naglowek = UzupelnijNaglowek(query, daneCentrali);
            var podmiot = UzupelnijPodmiot(daneCentrali);

            // All four builders below read this same array, so the control totals describe exactly
            // the records and lines that are exported.
            var daneFaktur = _jpkInvoiceQueryHandler.Handle(_mapper.Map<JpkInvoicesQuery>(query));

            // This returns a deferred Select, so the per-invoice mapping, including
            // GetRodzajFaktury's exception, runs only when ToArray is called in the initializer
            // below.
            var faktury = UzupelnijFaktury(daneFaktur, podmiot, query.CurrencySymbol);
            var sumyKontroloneFaktur = UzupelnijSumyKontrolneFaktury(daneFaktur);
            var wierszeFaktur = UzupelnijWierszeFaktur(daneFaktur);
            var sumyKontroloneWierszyFaktur = UzupelnijSumyKontrolneWierszyFaktur(daneFaktur);

            return new JPK
            {
                Naglowek = naglowek,
                Podmiot1 = podmiot,
                Faktura = faktury.ToArray(),
                FakturaCtrl = sumyKontroloneFaktur,
                FakturaWiersz = wierszeFaktur.ToArray(),
                FakturaWierszCtrl = sumyKontroloneWierszyFaktur
            };
        }

        private static JPKNaglowek UzupelnijNaglowek(ExportJpkFaQuery query, Integrations.Jpk.Definitions.Dto.DaneCentraliDto daneCentrali)
        {
            // A null office code is turned into an empty string, so it becomes a lookup miss and
            // the configuration error below rather than a null-key lookup.
            if (!UrzedySkarbowe_v4.KodyUrzedowSkarbowych.TryGetValue(daneCentrali.KodUrzedu ?? string.Empty, out var kodUS))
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
                KodUrzedu = kodUS
            };
            return naglowek;
        }

        private JPKPodmiot1 UzupelnijPodmiot(Integrations.Jpk.Definitions.Dto.DaneCentraliDto daneCentrali)
        {
            // The taxpayer NIP is normalised like buyer NIPs but, unlike them, is never checked
            // against _nipRegex.
            var nip = NipNormalizeUtility.NormalizeNip(daneCentrali.Nip);
            var wynik = new JPKPodmiot1
            {
                IdentyfikatorPodmiotu = new TIdentyfikatorOsobyNiefizycznej1
                {
                    PelnaNazwa = daneCentrali.PelnaNazwa, 
                    Item = nip, 
                    ItemElementName = ItemChoiceType.NIP
                },
                Item = new TAdresPolski1
                {
                    Wojewodztwo = daneCentrali.Adres.Wojewodztwo,
                    Powiat = daneCentrali.Adres.Powiat,
                    Gmina = string.IsNullOrEmpty(daneCentrali.Adres.Gmina) ? "-" : daneCentrali.Adres.Gmina,
                    Ulica = daneCentrali.Adres.Ulica,
                    NrDomu = daneCentrali.Adres.NrDomu,
                    NrLokalu = daneCentrali.Adres.NrLokalu.IsNotEmpty() ? daneCentrali.Adres.NrLokalu : null,
                    Miejscowosc = daneCentrali.Adres.Miejscowosc,
                    KodPocztowy = daneCentrali.Adres.KodPocztowy
                }
            };
            return wynik;
        }

        private IEnumerable<JPKFaktura> UzupelnijFaktury(FakturaJpk[] daneFaktur, JPKPodmiot1 podatnik, string currencySymbol)
        {
            var result = daneFaktur.Select(f =>
            {
                // The prefix comes from the raw NIP before normalisation, so "DE 123..." still
                // yields DE; it is written to P_5A but only flagged as present for institution
                // contractors whose NIP carries a prefix.
                var nabywcaKodPrefix = ExtractCountryCodePrefixFromNip(f.Nabywca.NIP);
                // The normalised value feeds both the validity check and P_5B; the prefix above
                // was taken from the raw value.
                var nipPodmiotu = NipNormalizeUtility.NormalizeNip(f.Nabywca.NIP);
                // Institution buyers never get P_5B. Other buyers get it only when their
                // normalised NIP matches _nipRegex; otherwise it is null.
                var isNipValid = ShouldExportNip(f.Nabywca, nipPodmiotu);
                // The same symbol is parsed again for every invoice. Parsing is case-sensitive,
                // and a failed parse leaves the default TKodWaluty.
                Enum.TryParse(currencySymbol, out TKodWaluty kodWaluty);

                var wynik = new JPKFaktura
                {
                    KodWaluty = kodWaluty,
                    P_1 = f.DataWystawienia,
                    P_2A = f.NumerFaktury,
                    P_3A = f.Nabywca?.Nazwa,
                    P_3B = GetAdresPodmiotu(f.Nabywca),
                    P_3C = podatnik.IdentyfikatorPodmiotu.PelnaNazwa,
                    P_3D = GetAdresPodatnika(podatnik),
                    P_4A = TKodyKrajowUE.PL,
                    P_4B = podatnik.IdentyfikatorPodmiotu.Item,
                    P_5ASpecified = ShouldExportCountryPrefix(f, nabywcaKodPrefix),
                    P_5A = nabywcaKodPrefix,
                    P_5B = isNipValid ? nipPodmiotu : null,
                    P_6 = f.DataWystawienia,
                    P_6Specified = true,
                    P_13_1 = f.StawkaPodstawowaSumaNetto,
                    P_14_1 = f.StawkaPodstawowaKwotaPodatku,
                    P_13_2 = f.StawkaObnizonaPierwsza_SumaNetto,
                    P_14_2 = f.StawkaObnizonaPierwsza_KwotaPodatku,
                    P_13_3 = f.StawkaObnizonaDruga_SumaNetto,
                    P_14_3 = f.StawkaObnizonaDruga_KwotaPodatku,
                    P_13_6 = f.StawkaZero_SumaNetto,
                    P_13_6Specified = f.StawkaZero_SumaNetto != 0,
                    P_13_7 = f.SprzedazZwolniona_Suma,
                    P_13_7Specified = f.SprzedazZwolniona_Suma != 0,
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
                    OkresFaKorygowanej = GetOkresFaKorygowanej(f)
                };

                return wynik;
            });

            return result;
        }

        /// <summary>
        /// Note that P_5A itself is always assigned; this flag only decides whether it is marked as
        /// present.
        /// </summary>
        private static bool ShouldExportCountryPrefix(FakturaJpk f, TKodyKrajowUE countryPrefix)
        {
            // Institutions are the only buyers whose country prefix is marked as present, and only
            // when their NIP carries one (the enum default means none was found).
            return ContractorType.Instytucja.EqualsString(f.Nabywca.KontrahentRodzaj) && countryPrefix != default(TKodyKrajowUE);
        }

        /// <summary>
        /// A non-institution buyer whose normalised NIP is 1234567890 yields true. The same buyer
        /// typed as an institution, or with a NIP of 0123456789, yields false.
        /// </summary>
        private bool ShouldExportNip(Integrations.Jpk.Definitions.Dto.DanePodmiotuDto nabywca, string normalizedNip)
        {
            return !ContractorType.Instytucja.EqualsString(nabywca.KontrahentRodzaj) && _nipRegex.IsMatch(normalizedNip);
        }

        private JPKFakturaCtrl UzupelnijSumyKontrolneFaktury(FakturaJpk[] daneFaktur)
        {
            // The count is written as a string, and the value sums the same field that fills P_15.
            // An empty array gives "0" and 0.
            var wynik = new JPKFakturaCtrl
            {
                LiczbaFaktur = daneFaktur.Length.ToString(),
                WartoscFaktur = daneFaktur.Sum(f => f.KwotaNaleznosciOgolem)
            };
            return wynik;
        }

        private IEnumerable<JPKFakturaWiersz> UzupelnijWierszeFaktur(FakturaJpk[] daneFaktur)
        {
            // Lines are flattened in invoice order, and each line carries its own invoice number
            // in P_2B. ToArray makes this eager, so a bad tax rate throws while Handle builds the
            // lines.
            var wynik = daneFaktur
                .SelectMany(f => f.Wiersze)
                .Select(w => new JPKFakturaWiersz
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
                })
                .ToArray();
            return wynik;
        }

        private JPKFakturaWierszCtrl UzupelnijSumyKontrolneWierszyFaktur(FakturaJpk[] daneFaktur)
        {
            // Both totals use the same flattening as UzupelnijWierszeFaktur. The count therefore
            // matches the exported lines, and the value is the sum of their P_11 net worths.
            var wynik = new JPKFakturaWierszCtrl
            {
                LiczbaWierszyFaktur =
                    daneFaktur
                        .SelectMany(f => f.Wiersze)
                        .Count()
                        .ToString(),
                WartoscWierszyFaktur =
                    daneFaktur
                        .SelectMany(f => f.Wiersze)
                        .Sum(w => w.EntryWorth.NetWorth)
            };
            return wynik;
        }

        private static string GetAdresPodmiotu(Integrations.Jpk.Definitions.Dto.DanePodmiotuDto podmiot)
        {
            // Parts are joined with single spaces and empty ones are skipped; the street is
            // appended as is. For example, street "A", postcode "B", empty town and country "C"
            // give "A B C".
            return
                new StringBuilder()
                .Append(podmiot.Ulica)
                .Append(string.IsNullOrEmpty(podmiot.KodPocztowy) ? "" : " " + podmiot.KodPocztowy)
                .Append(string.IsNullOrEmpty(podmiot.Miejscowosc) ? "" : " " + podmiot.Miejscowosc)
                .Append(string.IsNullOrEmpty(podmiot.Panstwo) ? "" : " " + podmiot.Panstwo)
                .ToString();
        }

        private static string GetAdresPodatnika(JPKPodmiot1 podatnik)
        {
            // Only street, house and flat number and postcode of the taxpayer are joined; town and
            // country are not part of this text.
            return
                new StringBuilder()
                .Append(JPKPodmiot1Extended.GetStreet(podatnik))
                .Append(string.IsNullOrEmpty(JPKPodmiot1Extended.GetHouseNumber(podatnik)) ? "" : " " + JPKPodmiot1Extended.GetHouseNumber(podatnik))
                .Append(string.IsNullOrEmpty(JPKPodmiot1Extended.GetFlatNumber(podatnik)) ? "" : "/" + JPKPodmiot1Extended.GetFlatNumber(podatnik))
                .Append(string.IsNullOrEmpty(JPKPodmiot1Extended.GetPostCode(podatnik)) ? "" : " " + JPKPodmiot1Extended.GetPostCode(podatnik))
                .ToString();
        }

        private TKodyKrajowUE ExtractCountryCodePrefixFromNip(string nipPodmiotu)
        {
            // Dashes and spaces are removed first so that "DE 123" and "DE-123" both start with
            // "DE".
            string nip = Regex.Replace(string.IsNullOrEmpty(nipPodmiotu) ? string.Empty : nipPodmiotu, "[- ]", string.Empty);
            // Only two leading uppercase letters count. A lowercase prefix, a purely numeric NIP
            // or letters that are not an enum name leave an empty or unknown value, so TryParse
            // fails and the enum default is returned.
            var re = new Regex(@"^(?<CountryCode>[A-Z]{2})");
            Enum.TryParse(re.Match(nip).Groups["CountryCode"].Value, out TKodyKrajowUE wynik);
            return wynik;
        }

        private JPKFakturaRodzajFaktury GetRodzajFaktury(FakturaJpk faktura)
        {
            try
            {
                // The parse is case-sensitive and matches the source string against enum member
                // names. A null or unknown value throws, and the catch wraps it in a domain
                // exception that keeps the cause.
                return (JPKFakturaRodzajFaktury)Enum.Parse(typeof(JPKFakturaRodzajFaktury), faktura.RodzajFaktury);
            }
            catch (Exception e)
            {
                throw new JpkExportFailedException("Invalid source data - invoice type can not be parsed into JPK dictionary format.", e);
            }
        }

        private JPKFakturaWierszP_12 GetStawkaPodatku(FakturaWierszJpk wiersz)
        {
            try
            {
                var enumType = typeof(JPKFakturaWierszP_12);
                // Exempt lines map to "zw" whatever their rate; otherwise the rate is appended to
                // "Item", so 23 becomes "Item23". A rate with no matching member throws and is
                // wrapped below.
                var enumName = wiersz.IsSprzedazZwolniona ? "zw" : "Item" + wiersz.EntryWorth.PercentVat;
                return (JPKFakturaWierszP_12)Enum.Parse(enumType, enumName);
            }
            catch (Exception e)
            {
                throw new JpkExportFailedException("Invalid source data - tax rate can not be parsed into JPK dictionary format.", e);
            }
        }

        private string GetPrzyczynaKorekty(FakturaJpk faktura)
        {
            // Regular invoices carry no correction reason, so only corrections reach the mapping
            // below.
            if (faktura.IsZwyklaFaktura)
            {
                return null;
            }

            // A missing or unlisted code keeps this generic word.
            var przyczynaPoPrefiksie = "Korekta";
            switch (faktura.PrzyczynaKorekty)
            {
                case "Z": przyczynaPoPrefiksie = "Zwrot"; break;
                case "C": przyczynaPoPrefiksie = "Cena"; break;
                case "B": przyczynaPoPrefiksie = "Braki"; break;
                case "R": przyczynaPoPrefiksie = "Reklamacja"; break;
                case "P": przyczynaPoPrefiksie = "Potwierdzanie dostaw"; break;
                case "K": przyczynaPoPrefiksie = "Regenerki"; break;
            }

            // Code "C" with title "T" gives "Cena T". A null title still leaves the word followed
            // by a trailing space.
            return przyczynaPoPrefiksie + " " + faktura.TytulKorekty;
        }

        private string GetOkresFaKorygowanej(FakturaJpk faktura)
        {
            if (faktura.DataWystawieniaFaKorygowanej != null)
            {
                // The "y" format is the culture's year-month pattern, so the period shows the
                // Polish month name and year of the corrected invoice's issue date.
                return faktura.DataWystawieniaFaKorygowanej.ToDateTime().ToString(
                    "y",
                    new CultureInfo("pl-PL"));
            }

            // With no issue date for the corrected invoice, the period is left null.
            return null;
        }
    }
}
