/*
 * Builds a JPK_FA document in variant 3 from the main branch's data and the invoices for a date
 * range and currency. Handle checks the query and reads the main branch once. It builds the header
 * and the submitting entity, then fetches invoices through the invoice query handler using an
 * AutoMapper-mapped query. That one invoice array feeds four builders: invoices, invoice control
 * sums, invoice rows and row control sums. The submitting entity also supplies the seller fields
 * on every invoice. An unknown tax office code raises ConfigurationErrorsException, and
 * unparseable invoice types or tax rates are wrapped in JpkExportFailedException.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using SelroTro.Ogolne.Extensions;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries;
using SelroTro.Ogolne.Integracje.Accounting.Jpk;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integrations.Jpk.Definitions.Exceptions;
using DalraRo.Integrations.Jpk.Definitions.Mappings;
using DalraRo.Integrations.Jpk.Definitions.Xml.JpkFa3;
using System.Linq;
using System.Text;
using SelroTro.Ogolne.Consts;
using SelroTro.Ogolne.Utilities;
using AutoMapper;
using DalraRo.Integrations.Jpk.Definitions.Xml;
using System.Text.RegularExpressions;
using System.Globalization;
using static SelroTro.Ogolne.PBExtensions;
using SelroTro.Ogolne;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Invoices
{
	/// <summary>
	/// Handler that maps invoices data to JPK_FA (v_3) form
	/// </summary>
	public class JpkFaExportQueryHandler_v3 : IJpkFaExportQueryHandler<JPK>
	{
		private readonly IMainBranchRepository _mainBranchRepository;

		private readonly IJpkInvoiceQueryHandler _jpkInvoiceQueryHandler;

		private readonly IMapper _mapper;

		/// <summary>
		/// Copied as is into the header by UzupelnijNaglowek.
		/// </summary>
		private const sbyte WariantFormularza = 3;

		/// <summary>
		/// Copied as is into the header by UzupelnijNaglowek.
		/// </summary>
		private const sbyte CelZlozenia = 1;

		/// <summary>
		/// 10-digit NIP
		/// </summary>
		private readonly Regex _nipRegex = new Regex("^[1-9]((\\d[1-9])|([1-9]\\d))\\d{7}$");

		#region ctor

		/// <summary>
		/// Ctor
		/// </summary>
		public JpkFaExportQueryHandler_v3(IMainBranchRepository mainBranchRepository, IJpkInvoiceQueryHandler jpkInvoiceQueryHandler, IMapper mapper)
		{
			_mainBranchRepository = mainBranchRepository;
			_jpkInvoiceQueryHandler = jpkInvoiceQueryHandler;
			_mapper = mapper;
		}

		#endregion

		/// <summary>
		/// Handle
		/// </summary>
		public JPK Handle(ExportJpkFaQuery query)
		{
			// Equal dates pass, so a single-day range is allowed.
			if (query.DateFrom > query.DateTo)
				throw new ArgumentException("Date from is greater than date to.", nameof(query.DateFrom));
			
			// A zero id counts as no currency selected and stops the export before any repository
			// call.
			if (query.CurrencyId == 0)
				throw new ArgumentNullException(nameof(query.CurrencyId));

			// Read once and shared by the header (tax office code) and the submitting entity.
			DaneCentraliDto daneCentrali = _mainBranchRepository.Query();
			var naglowek = UzupelnijNaglowek(query, daneCentrali);
			// Must be built before the invoices, because UzupelnijFaktury copies its name, address
			// and NIP into P_3C, P_3D and P_4B of each invoice.
			var podmiot = UzupelnijPodmiot(daneCentrali);

			// Invoices are fetched once; the same array is passed to all four builders, so lists
			// and control sums describe the same data.
			FakturaJpk[] daneFaktur = _jpkInvoiceQueryHandler.Handle(_mapper.Map<JpkInvoicesQuery>(query));
			// The result is a lazy Select that runs only at faktura.ToArray() below, so
			// invoice-type errors surface there, after the row builder has already run.
			var faktura = UzupelnijFaktury(daneFaktur, podmiot, query.CurrencySymbol);
			var fakturaCtrl = UzupelnijSumyKontrolneFaktury(daneFaktur);
			var wierszeFaktury = UzupelnijWierszeFaktur(daneFaktur);
			var wierszeFakturyCtrl = UzupelnijSumyKontrolneWierszyFaktur(daneFaktur);

			return new JPK
			{
				Naglowek = naglowek,
				Podmiot1 = podmiot,
				Faktura = faktura.ToArray(),
				FakturaCtrl = fakturaCtrl,
				FakturaWiersz = wierszeFaktury.ToArray(),
				FakturaWierszCtrl = wierszeFakturyCtrl
			};
		}

		/// <summary>
		/// Uzupełnia nagłówek JPK.
		/// </summary>
		private static JPKNaglowek UzupelnijNaglowek(ExportJpkFaQuery query, DaneCentraliDto daneCentrali)
		{
			// A null code is looked up as an empty string, so a missing code fails the same way as
			// an unknown one.
			if (!UrzedySkarbowe_v3.KodyUrzedowSkarbowych.TryGetValue(daneCentrali.KodUrzedu ?? string.Empty, out TKodUS kodUrzaduSamrowego))
				throw new ConfigurationErrorsException($"Nieprawidłowy kod urzędu skarbowego zdefiniowany dla Centrali [{daneCentrali.KodUrzedu}]. Proszę wybrać prawidłowy kod urzędu skarbowego dla Centrali. [Slowniki > Filie]");

			// The creation timestamp uses local time from DateTime.Now.
			return new JPKNaglowek
			{
				DataOd = query.DateFrom,
				DataDo = query.DateTo,
				KodFormularza = new TNaglowekKodFormularza(),
				WariantFormularza = WariantFormularza,
				CelZlozenia = CelZlozenia,
				DataWytworzeniaJPK = DateTime.Now,
				KodUrzedu = kodUrzaduSamrowego,
			};
		}

		/// <summary>
		/// Uzupełnia podmiot składający plik JPK, również str. 3 J_4
		/// </summary>
		private JPKPodmiot1 UzupelnijPodmiot(DaneCentraliDto daneCentrali)
		{
			// An empty Gmina becomes "-" and an empty NrLokalu becomes null; daneCentrali.Adres
			// must be non-null because every address field reads from it.
			return new JPKPodmiot1
			{
				IdentyfikatorPodmiotu = new TIdentyfikatorOsobyNiefizycznej1
				{
					PelnaNazwa = daneCentrali.PelnaNazwa,
					NIP = NipNormalizeUtility.NormalizeNip(daneCentrali.Nip)
				},
				AdresPodmiotu = new TAdresPolski1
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
		}

		/// <summary>
		/// Uzupełnia listę faktur => str. 3 J_5
		/// </summary>
		/// <param name="daneFaktur">dane do uzupełnienia</param>
		/// <param name="podatnik">dane podatnika</param>
		/// <param name="currencySymbol">symbol waluty</param>
		private IEnumerable<JPKFaktura> UzupelnijFaktury(FakturaJpk[] daneFaktur, JPKPodmiot1 podatnik, string currencySymbol)
		{
			return daneFaktur.Select(f =>
			{
				// The prefix is read from the raw NIP. Dashes and spaces are stripped first, so
				// "DE-123" yields DE if that is an enum member. f.Nabywca must be non-null here.
				MSCountryCode_Type countryPrefix = ExtractCountryCodePrefixFromNip(f.Nabywca.NIP);
				// The same normalized value serves both the format check and the exported P_5B.
				string normalizedNip = NipNormalizeUtility.NormalizeNip(f.Nabywca.NIP);

				// Example: "5261040828" passes the 10-digit pattern, but "1000000000" fails
				// because its second and third digits are both zero.
				bool shouldExportNip = ShouldExportNip(f.Nabywca, normalizedNip);

				// A symbol that is not an enum name leaves curr at the enum's default value
				// instead of throwing; the parse repeats for every invoice.
				Enum.TryParse(currencySymbol, out currCode_Type curr);

				// P_13_6 and P_13_7 are flagged only for non-zero sums, P_6 always repeats the
				// issue date, and P_22A is a fixed 1900-01-01.
				return new JPKFaktura
				{
					KodWaluty = curr,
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
					P_5B = shouldExportNip
						? normalizedNip
						: null,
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
			});
		}

		/// <summary>
		/// Determines whether the pattern country prefix needs to be exported
		/// </summary>
		private static bool ShouldExportCountryPrefix(FakturaJpk f, MSCountryCode_Type countryPrefix)
		{
			// Together with ShouldExportNip, this makes the two fields exclusive: EU buyers get
			// only the prefix flag, and other buyers get only P_5B. P_5A is still assigned even
			// when it is not flagged.
			return ContractorType.TypUE.EqualsString(f.Nabywca.KontrahentRodzaj) && (int)countryPrefix != 0;
		}

		/// <summary>
		/// Determines whether the pattern NIP needs to be exported
		/// </summary>
		private bool ShouldExportNip(DanePodmiotuDto nabywca, string normalizedNip)
		{
			// An EU buyer's NIP is never exported, even when it matches the 10-digit pattern.
			return !ContractorType.TypUE.EqualsString(nabywca.KontrahentRodzaj) && _nipRegex.IsMatch(normalizedNip);
		}

		/// <summary>
		/// Uzupełnia sumy kontrolne dla faktur => str. 5 J_6 
		/// </summary>
		private JPKFakturaCtrl UzupelnijSumyKontrolneFaktury(FakturaJpk[] daneFaktur)
		{
			// The count is written as text, and the value sums P_15 gross totals. An empty array
			// gives "0" and 0.
			return new JPKFakturaCtrl
			{
				LiczbaFaktur = daneFaktur.Length.ToString(),
				WartoscFaktur = daneFaktur.Sum(f => f.KwotaNaleznosciOgolem)
			};
		}

		/// <summary>
		/// Uzupełnia listę wierszy faktur => str. 6 J_7
		/// </summary>
		private IEnumerable<JPKFakturaWiersz> UzupelnijWierszeFaktur(FakturaJpk[] daneFaktur)
		{
			// Rows of all invoices are flattened in invoice order, and each row carries its own
			// invoice number into P_2B. ToArray evaluates immediately, so tax-rate errors are
			// thrown from Handle at the row-building step.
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
		/// Uzupełnia sumy kontrolne dla wierszy faktur => str. 7 J_8
		/// </summary>
		private JPKFakturaWierszCtrl UzupelnijSumyKontrolneWierszyFaktur(FakturaJpk[] daneFaktur)
		{
			// The count and the net sum match the rows built above: the sum adds the same NetWorth
			// values that go into P_11.
			return new JPKFakturaWierszCtrl
			{
				LiczbaWierszyFaktur = daneFaktur.SelectMany(f => f.Wiersze).Count().ToString(),
				WartoscWierszyFaktur = daneFaktur.SelectMany(f => f.Wiersze).Sum(w => w.EntryWorth.NetWorth)
			};
		}

		/// <summary>
		/// Składa adres wg. kolejności:
		/// * ulica
		/// * kod pocztowy
		/// * miejscowość
		/// * country
		/// </summary>
		private static string GetAdresPodmiotu(DanePodmiotuDto podmiot)
		{
			// Each part after the street gets a leading space only when it is present. Example:
			// "Polna 1", "00-001", empty town and "PL" give "Polna 1 00-001 PL".
			return new StringBuilder()
				.Append(podmiot.Ulica)
				.Append(string.IsNullOrEmpty(podmiot.KodPocztowy) ? "" : " " + podmiot.KodPocztowy)
				.Append(string.IsNullOrEmpty(podmiot.Miejscowosc) ? "" : " " + podmiot.Miejscowosc)
				.Append(string.IsNullOrEmpty(podmiot.Panstwo) ? "" : " " + podmiot.Panstwo)
				.ToString();
		}

		/// <summary>
		/// Składa adres wg. kolejności:
		/// * ulica
		/// * kod pocztowy
		/// </summary>
		private static string GetAdresPodatnika(JPKPodmiot1 podatnik)
		{
			// House and flat numbers are joined with "/", and the town is not included. Example:
			// "Lipowa", "5", "2", "30-001" give "Lipowa 5/2 30-001".
			return new StringBuilder()
				.Append(podatnik.AdresPodmiotu.Ulica)
				.Append(string.IsNullOrEmpty(podatnik.AdresPodmiotu.NrDomu) ? "" : " " + podatnik.AdresPodmiotu.NrDomu)
				.Append(string.IsNullOrEmpty(podatnik.AdresPodmiotu.NrLokalu) ? "" : "/" + podatnik.AdresPodmiotu.NrLokalu)
				.Append(string.IsNullOrEmpty(podatnik.AdresPodmiotu.KodPocztowy) ? "" : " " + podatnik.AdresPodmiotu.KodPocztowy)
				.ToString();
		}

		/// <summary>
		/// 5A plus 5B
		/// </summary>
		private MSCountryCode_Type ExtractCountryCodePrefixFromNip(string nipPodmiotu)
		{
			// A null NIP is treated as empty, so the match below fails and the default value is
			// returned.
			string normalizedNip = Regex.Replace(string.IsNullOrEmpty(nipPodmiotu) ? string.Empty : nipPodmiotu, "[- ]", string.Empty);
			// Only two leading uppercase letters count; "de123" yields no prefix.
			var regex = new Regex("^(?<CountryCode>[A-Z]{2})");
			// When the match fails or the letters name no member, countryCode keeps the enum's
			// default value, which ShouldExportCountryPrefix treats as no prefix.
			Enum.TryParse(regex.Match(normalizedNip).Groups["CountryCode"].Value, out MSCountryCode_Type countryCode);
			return countryCode;
		}

		private JPKFakturaRodzajFaktury GetRodzajFaktury(FakturaJpk faktura)
		{
			try
			{
				// The source text must match a member name of JPKFakturaRodzajFaktury; a null or
				// unknown value makes Enum.Parse throw, and that error is wrapped below.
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
				// Exempt rows map to "zw", and other rows map to "Item" plus the VAT percent, so a
				// rate of 23 becomes "Item23". A rate with no such member throws and is wrapped
				// below.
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
			if(faktura.IsZwyklaFaktura)
				return null;

			// Unknown or missing codes keep this generic word.
			var korekta = "Korekta";
			switch(faktura.PrzyczynaKorekty)
			{
				case "Z": korekta = "Zwrot"; break;
				case "C": korekta = "Cena"; break;
				case "B": korekta = "Braki"; break;
				case "R": korekta = "Reklamacja"; break;
				case "P": korekta = "Potwierdzanie dostaw"; break;
				case "K": korekta = "Regenerki"; break;
			}

			// The title follows after one space. Example: code "C" with title "rabat" gives "Cena
			// rabat".
			return $"{korekta} {faktura.TytulKorekty}";
		}

		private string GetOkresFaKorygowanej(FakturaJpk faktura)
		{
			// The date is formatted with the "y" (year and month) pattern of the Polish culture;
			// without a corrected invoice date, the element stays null.
			if(faktura.DataWystawieniaFaKorygowanej != null)
				return faktura.DataWystawieniaFaKorygowanej.ToDateTime().ToString("y", new CultureInfo("pl-PL"));
			return null;
		}
	}
}
