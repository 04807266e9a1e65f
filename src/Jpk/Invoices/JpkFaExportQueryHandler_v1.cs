/*
 * Builds the JPK_FA document object for a date range and currency. Handle checks the query, reads
 * the main branch data, fills the header and the seller, then fetches invoices through the invoice
 * handler using a query mapped by AutoMapper. Each invoice becomes one header record, every row
 * across all invoices becomes one row record, and two control records count them and sum their
 * totals. Helpers decide whether the buyer's country prefix and NIP are written, build address
 * strings, and turn invoice kind, tax rate and correction data into dictionary values. Failed enum
 * parses are rethrown as JpkExportFailedException.
 */
namespace DalraRo.Integracje.Exports.Accounting.Jpk.Invoices
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    using AutoMapper;

    using DalraRo.Integracje.Exports.Accounting.Jpk.Queries;
    using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers;
    using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries;
    using DalraRo.Integrations.Jpk.Definitions.Abstractions;
    using DalraRo.Integrations.Jpk.Definitions.Dto;
    using DalraRo.Integrations.Jpk.Definitions.Exceptions;
    using DalraRo.Integrations.Jpk.Definitions.Mappings;
    using DalraRo.Integrations.Jpk.Definitions.Xml;
    using DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa;

    using SelroTro.Ogolne;
    using SelroTro.Ogolne.Extensions;
    using SelroTro.Ogolne.Integracje.Accounting.Jpk;
    using static SelroTro.Ogolne.PBExtensions;
    using SelroTro.Ogolne.Utilities;

    using Consts = SelroTro.Ogolne.Consts;
    using JPK = DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa.JPK;

    public class JpkFaExportQueryHandler_v1 : IJpkFaExportQueryHandler<JPK>
    {
        private readonly IMainBranchRepository _mainBranchRepository;
        private readonly IJpkInvoiceQueryHandler _jpkInvoiceQueryHandler;
        private readonly IMapper _mapper;
        const sbyte WariantFormularza = 1;
        const sbyte CelZlozenia = 1;
        /// <summary>
        /// Ten digits: first digit 1 to 9, and the second and third are not both 0; "1234567890"
        /// matches, "1004567890" does not.
        /// </summary>
        private readonly Regex _nipRegex = new Regex("^[1-9]((\\d[1-9])|([1-9]\\d))\\d{7}$");

        public JpkFaExportQueryHandler_v1(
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
            // Equal dates are accepted; only a start after the end is rejected.
            if (query.DateFrom > query.DateTo)
            {
                throw new ArgumentException("Date from is greater than date to.", nameof(query.DateFrom));
            }

            // A currency id of 0 is treated as missing.
            if (query.CurrencyId == 0)
            {
                throw new ArgumentNullException(nameof(query.CurrencyId));
            }

            DaneCentraliDto daneCentrali = _mainBranchRepository
                .Query();

            JPKNaglowek naglowek = UzupelnijNaglowek(query, daneCentrali);
            JPKPodmiot1 podmiot = UzupelnijPodmiot(daneCentrali);
            // The invoice query is mapped from the export query, so its date range and currency
            // come from it.
            var jpkInvoices = _jpkInvoiceQueryHandler.Handle(_mapper.Map<JpkInvoicesQuery>(query));
            // The seller is passed in because its name, address and NIP are copied into every
            // invoice header.
            var jpkInvoicesHeaders = UzupelnijFaktury(jpkInvoices, podmiot);
            // Control sums are computed from the source invoices, not from the header records.
            JPKFakturaCtrl jpkInvoicesControls = UzupelnijSumyKontrolneFaktury(jpkInvoices);
            var jpkInvoicesRows = UzupelnijWierszeFaktur(jpkInvoices);
            JPKFakturaWierszCtrl jpkInvoicesRowsControls = UzupelnijSumyKontrolneWierszyFaktur(jpkInvoices);

            return new JPK
            {
                Naglowek = naglowek,
                Podmiot1 = podmiot,
                Faktura = jpkInvoicesHeaders.ToArray(),
                FakturaCtrl = jpkInvoicesControls,
                FakturaWiersz = jpkInvoicesRows.ToArray(),
                FakturaWierszCtrl = jpkInvoicesRowsControls,
                StawkiPodatku = new JPKStawkiPodatku()
            };
        }

        private static JPKNaglowek UzupelnijNaglowek(ExportJpkFaQuery query, DaneCentraliDto daneCentrali)
        {
            // The parse result is ignored, so an unknown currency symbol leaves the default
            // currCode_Type value.
            Enum.TryParse(query.CurrencySymbol, out currCode_Type currencyCode);

            // A null office code is looked up as an empty string, so an unset code fails with the
            // configuration error instead of a null-key exception.
            if (!UrzedySkarbowe.KodyUrzedowSkarbowych.TryGetValue(daneCentrali.KodUrzedu ?? string.Empty, out TKodUS kodUs))
            {
                throw new ConfigurationErrorsException(
                    $"Nieprawidłowy kod urzędu skarbowego zdefiniowany dla Centrali [{daneCentrali.KodUrzedu}]. Proszę wybrać prawidłowy kod urzędu skarbowego dla Centrali. [Slowniki > Filie]");
            }

            return new JPKNaglowek
            {
                DataOd = query.DateFrom,
                DataDo = query.DateTo,
                KodFormularza = new TNaglowekKodFormularza(),
                WariantFormularza = WariantFormularza,
                CelZlozenia = CelZlozenia,
                DataWytworzeniaJPK = DateTime.Now,
                KodUrzedu = kodUs,
                DomyslnyKodWaluty = currencyCode
            };
        }

        /// <summary>
        /// Adres is dereferenced for every field, so the branch data must carry an address.
        /// </summary>
        private JPKPodmiot1 UzupelnijPodmiot(DaneCentraliDto daneCentrali)
        {
            return new JPKPodmiot1
            {
                IdentyfikatorPodmiotu = new TIdentyfikatorOsobyNiefizycznej
                {
                    PelnaNazwa = daneCentrali.PelnaNazwa,
                    NIP = NipNormalizeUtility.NormalizeNip(daneCentrali.Nip),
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
                    NrLokaluSpecified = daneCentrali.Adres.NrLokalu.IsNotEmpty(),
                    Miejscowosc = daneCentrali.Adres.Miejscowosc,
                    KodPocztowy = daneCentrali.Adres.KodPocztowy,
                    Poczta = daneCentrali.Adres.Poczta
                }
            };
        }

        private IEnumerable<JPKFaktura> UzupelnijFaktury(FakturaJpk[] daneFaktur, JPKPodmiot1 podatnik)
        {
            return daneFaktur.Select(f =>
            {
                // The prefix is read from the raw buyer NIP before normalization.
                MSCountryCode_Type countryPrefix = ExtractCountryCodePrefixFromNip(f.Nabywca.NIP);
                string nipPodmiotuZNormalizowany_ = NipNormalizeUtility.NormalizeNip(f.Nabywca.NIP);
                bool czyEksportowacNip = ShouldExportNip(f.Nabywca, nipPodmiotuZNormalizowany_);

                return new JPKFaktura
                {
                    P_1 = f.DataWystawienia,
                    P_2A = f.NumerFaktury,
                    P_3A = f.Nabywca?.Nazwa,
                    P_3B = GetAdresPodmiotu(f.Nabywca),
                    P_3C = podatnik.IdentyfikatorPodmiotu.PelnaNazwa,
                    P_3D = GetAdresPodatnika(podatnik),
                    P_4A = MSCountryCode_Type.PL,
                    P_4B = podatnik.IdentyfikatorPodmiotu.NIP,
                    P_5ASpecified = ShouldExportCountryPrefix(f, countryPrefix),
                    P_5A = countryPrefix,
                    P_5BSpecified = czyEksportowacNip,
                    P_5B = czyEksportowacNip ? nipPodmiotuZNormalizowany_ : null,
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
        }

        /// <summary>
        /// Private buyers never get a prefix; the enum default means no prefix was parsed.
        /// </summary>
        private static bool ShouldExportCountryPrefix(FakturaJpk f, MSCountryCode_Type countryPrefix)
        {
            return !Consts.ContractorType.Private.EqualsString(f.Nabywca.KontrahentRodzaj)
                && countryPrefix != default(MSCountryCode_Type);
        }

        /// <summary>
        /// Private buyers never get a NIP; others only when the normalized NIP fits the ten-digit
        /// pattern.
        /// </summary>
        private bool ShouldExportNip(DanePodmiotuDto nabywca, string normalizedNip)
        {
            return !Consts.ContractorType.Private.EqualsString(nabywca.KontrahentRodzaj)
                && _nipRegex.IsMatch(normalizedNip);
        }

        private JPKFakturaCtrl UzupelnijSumyKontrolneFaktury(FakturaJpk[] daneFaktur)
        {
            return new JPKFakturaCtrl
            {
                LiczbaFaktur = daneFaktur.Length.ToString(),
                WartoscFaktur = daneFaktur.Sum(f => f.KwotaNaleznosciOgolem)
            };
        }

        /// <summary>
        /// Rows of all invoices are flattened in invoice order; each row is linked to its invoice
        /// by its own NumerFaktury.
        /// </summary>
        private IEnumerable<JPKFakturaWiersz> UzupelnijWierszeFaktur(FakturaJpk[] daneFaktur)
        {
            return daneFaktur
                .SelectMany(f => f.Wiersze)
                .Select(w => new JPKFakturaWiersz
                {
                    P_2B = w.NumerFaktury,
                    P_7 = w.NazwaTowaru,
                    P_8A = w.Miara,
                    P_8B = w.Quantity.Quantity,
                    P_9A = w.EntryUnitPrice.NetPriceAfterSkonto,
                    P_9B = w.EntryUnitPrice.GrossPriceAfterSkonto,
                    P_10 = w.KwotaRabatu,
                    P_11 = w.EntryWorth.NetWorth,
                    P_11A = w.EntryWorth.GrossWorth,
                    P_12 = GetStawkaPodatku(w)
                })
                .ToArray();
        }

        private JPKFakturaWierszCtrl UzupelnijSumyKontrolneWierszyFaktur(FakturaJpk[] daneFaktur)
        {
            return new JPKFakturaWierszCtrl
            {
                LiczbaWierszyFaktur = daneFaktur.SelectMany(f => f.Wiersze).Count().ToString(),
                WartoscWierszyFaktur = daneFaktur.SelectMany(f => f.Wiersze).Sum(w => w.EntryWorth.NetWorth)
            };
        }

        /// <summary>
        /// Street, then postcode, city and country, each preceded by a space only when non-empty;
        /// street "A", postcode "B", empty city and country "C" give "A B C".
        /// </summary>
        private static string GetAdresPodmiotu(DalraRo.Integrations.Jpk.Definitions.Dto.DanePodmiotuDto podmiot)
        {
            return new StringBuilder()
                .Append(podmiot.Ulica)
                .Append(string.IsNullOrEmpty(podmiot.KodPocztowy) ? "" : " " + podmiot.KodPocztowy)
                .Append(string.IsNullOrEmpty(podmiot.Miejscowosc) ? "" : " " + podmiot.Miejscowosc)
                .Append(string.IsNullOrEmpty(podmiot.Panstwo) ? "" : " " + podmiot.Panstwo)
                .ToString();
        }

        /// <summary>
        /// Street, then house number after a space, flat after a slash, postcode and post office;
        /// street "A", house "1", flat "2", no postcode and post office "D" give "A 1/2 D".
        /// Miejscowosc is not used.
        /// </summary>
        private static string GetAdresPodatnika(JPKPodmiot1 podatnik)
        {
            return new StringBuilder()
                .Append(podatnik.AdresPodmiotu.Ulica)
                .Append(string.IsNullOrEmpty(podatnik.AdresPodmiotu.NrDomu) ? "" : " " + podatnik.AdresPodmiotu.NrDomu)
                .Append(string.IsNullOrEmpty(podatnik.AdresPodmiotu.NrLokalu) ? "" : "/" + podatnik.AdresPodmiotu.NrLokalu)
                .Append(string.IsNullOrEmpty(podatnik.AdresPodmiotu.KodPocztowy) ? "" : " " + podatnik.AdresPodmiotu.KodPocztowy)
                .Append(string.IsNullOrEmpty(podatnik.AdresPodmiotu.Poczta) ? "" : " " + podatnik.AdresPodmiotu.Poczta)
                .ToString();
        }

        private MSCountryCode_Type ExtractCountryCodePrefixFromNip(string nipPodmiotu)
        {
            // A null NIP is treated as empty; hyphens and spaces are removed first, so "DE 123"
            // becomes "DE123".
            string nipBez_ = Regex.Replace(nipPodmiotu ?? string.Empty, "[- ]", string.Empty);
            // Only two leading uppercase letters count, so a lowercase prefix yields no match.
            var countryCodeRegex = new Regex(@"^(?<CountryCode>[A-Z]{2})");
            Match regexSlowniaNipu = countryCodeRegex.Match(nipBez_);
            // The parse result is ignored, so no match or an unknown code returns the enum
            // default.
            Enum.TryParse<MSCountryCode_Type>(regexSlowniaNipu.Groups["CountryCode"].Value, out MSCountryCode_Type countryCode);
            return countryCode;
        }

        private JPKFakturaRodzajFaktury GetRodzajFaktury(FakturaJpk faktura)
        {
            try
            {
                // "VAT" or "KOREKTA" from the invoice must match an enum member name.
                return (JPKFakturaRodzajFaktury)Enum.Parse(typeof(JPKFakturaRodzajFaktury), faktura.RodzajFaktury);
            }
            catch (Exception ex)
            {
                throw new JpkExportFailedException("Invalid source data - invoice type can not be parsed into JPK dictionary format.", ex);
            }
        }

        private JPKFakturaWierszP_12 GetStawkaPodatku(FakturaWierszJpk wiersz)
        {
            try
            {
                // Exempt rows map to "zw"; other rows use "Item" plus PercentVat, so a rate of 23
                // gives Item23 and a zero-rate row gives Item0.
                return (JPKFakturaWierszP_12)Enum.Parse(typeof(JPKFakturaWierszP_12), wiersz.IsSprzedazZwolniona ? "zw" : "Item" + wiersz.EntryWorth.PercentVat);
            }
            catch (Exception ex)
            {
                throw new JpkExportFailedException("Invalid source data - tax rate can not be parsed into JPK dictionary format.", ex);
            }
        }

        private string GetPrzyczynaKorekty(FakturaJpk faktura)
        {
            // Regular invoices carry no correction reason.
            if (faktura.IsZwyklaFaktura)
            {
                return null;
            }

            // Any code not listed below keeps this default word.
            string przyczyna = "Korekta";

            switch (faktura.PrzyczynaKorekty)
            {
                case "Z":
                    przyczyna = "Zwrot";
                    break;
                case "C":
                    przyczyna = "Cena";
                    break;
                case "B":
                    przyczyna = "Braki";
                    break;
                case "R":
                    przyczyna = "Reklamacja";
                    break;
                case "P":
                    przyczyna = "Potwierdzanie dostaw";
                    break;
                case "K":
                    przyczyna = "Regenerki";
                    break;
            }

            // The title is appended after a space, so "Z" with title "X" gives "Zwrot X", and a
            // null title leaves a trailing space.
            return przyczyna + " " + faktura.TytulKorekty;
        }

        private string GetOkresFaKorygowanej(FakturaJpk faktura)
        {
            if (faktura.DataWystawieniaFaKorygowanej != null)
            {
                // The stored date text is converted and written in the "y" year-month pattern of
                // the pl-PL culture.
                return faktura.DataWystawieniaFaKorygowanej.ToDateTime().ToString("y", new System.Globalization.CultureInfo("pl-PL"));
            }

            // Without a corrected invoice date no period is written.
            return null;
        }
    }
}
