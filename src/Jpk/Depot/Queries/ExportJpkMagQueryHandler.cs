/*
 * Builds a JPK_MAG document for one depot and date range. Handle reads the main branch data once
 * and hands the same object to the header step and the company step. It then fills the
 * goods-receipt, depot-release and goods-issue sections from the same query, all on the one JPK
 * instance. The header step throws before any section is filled when the branch's tax office code
 * is not in the lookup table.
 */
using System;
using System.Configuration;
using AutoMapper;
using DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Models;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integrations.Jpk.Definitions.Exceptions;
using DalraRo.Integrations.Jpk.Definitions.Mappings;
using DalraRo.Integrations.Jpk.Definitions.Queries;
using DalraRo.Integrations.Jpk.Definitions.Xml;
using DalraRo.Integrations.Jpk.Definitions.Xml.JpkMag;
using JPK = DalraRo.Integrations.Jpk.Definitions.Xml.JpkMag.JPK;
using SelroTro.Ogolne.Abstractions.Slowniki;
using SelroTro.Ogolne.Utilities;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Queries
{
	public partial class ExportJpkMagQueryHandler
	{
		private readonly IMainBranchRepository _mainBranchRepository;
		private readonly IJpkDepotGoodsReceiptRepository _depotGoodsReceiptRepository;
		private readonly IJpkDepotReleaseDocumentsQueryHandler _depotReleaseDocumentsQueryHandler;
		private readonly IJpkDepotGoodsIssueRepository _depotGoodsIssueRepository;
		private readonly IMapper _mapper;
		private readonly ICurrencyRepository _currencyRepository;

		/// <summary>
		/// Fixed header values written unchanged into every JPK_MAG this handler produces.
		/// </summary>
		private const sbyte WariantFormularza = 1;
		private const sbyte CelZlozenia = 1;

		public ExportJpkMagQueryHandler(IMainBranchRepository mainBranchRepository, IJpkDepotGoodsReceiptRepository depotGoodsReceiptRepository, IJpkDepotReleaseDocumentsQueryHandler depotReleaseDocumentsQueryHandler, IJpkDepotGoodsIssueRepository depotGoodsIssueRepository, IMapper mapper, ICurrencyRepository currencyRepository)
		{
			_mainBranchRepository = mainBranchRepository;
			_depotGoodsReceiptRepository = depotGoodsReceiptRepository;
			_depotReleaseDocumentsQueryHandler = depotReleaseDocumentsQueryHandler;
			_depotGoodsIssueRepository = depotGoodsIssueRepository;
			_mapper = mapper;
			_currencyRepository = currencyRepository;
		}

		/// <summary>
		/// Each call creates a fresh JPK and re-queries the main branch, so no state is carried
		/// between exports.
		/// </summary>
		public JPK Handle(ExportJpkMagQuery query)
		{
			var jpkMag = new JPK();
			var mainBranchData = _mainBranchRepository.Query();
			FillHeader(jpkMag, mainBranchData, query);
			FillCompanyData(jpkMag, mainBranchData);
			FillGoodsReceiptSection(jpkMag, query);
			FillDepotReleaseSection(jpkMag, query);
			FillGoodsIssueSection(jpkMag, query);
			return jpkMag;
		}

		private void FillHeader(JPK jpkMag, DaneCentraliDto mainBranchData, ExportJpkMagQuery query)
		{
			var currency = _currencyRepository.QueryDefaultCurrency();
			// The TryParse result is ignored: a symbol that names no currCode_Type member leaves
			// currencySymbol at the enum's default value instead of failing.
			Enum.TryParse(currency.Symbol, out currCode_Type currencySymbol);

			// A null office code is swapped for an empty string so that no null key reaches the
			// lookup. An unknown code stops the export with a configuration error that names the
			// bad code and the screen where it is set.
			if (!UrzedySkarbowe.KodyUrzedowSkarbowych.TryGetValue(mainBranchData.KodUrzedu ?? string.Empty,
					out TKodUS kodUrzedu))
			{
				throw new ConfigurationErrorsException(
					$"Nieprawidłowy kod urzędu skarbowego zdefiniowany dla Centrali [{mainBranchData.KodUrzedu}]. Proszę wybrać prawidłowy kod urzędu skarbowego dla Centrali. [Slowniki > Filie]");
			}

			// DataOd and DataDo are copied from the query without checks, and DataWytworzeniaJPK
			// takes the local clock at the moment of the call.
			jpkMag.Naglowek = new TNaglowek
			{
				DataOd = query.DateFrom,
				DataDo = query.DateTo,
				KodFormularza = new TNaglowekKodFormularza(),
				WariantFormularza = WariantFormularza,
				CelZlozenia = CelZlozenia,
				DataWytworzeniaJPK = DateTime.Now,
				KodUrzedu = kodUrzedu,
				DomyslnyKodWaluty = currencySymbol
			};

			// The depot identifier is written as its plain string form.
			jpkMag.Magazyn = $"{query.DepotId}";
		}

		private void FillCompanyData(JPK jpkMag, DaneCentraliDto mainBranchData)
		{
			// The NIP goes through NormalizeNip, and the address relies on an AutoMapper map
			// existing from the branch address type to TAdresPolski; a missing map makes Map throw
			// at this point.
			jpkMag.Podmiot1 = new JPKPodmiot1
			{
				IdentyfikatorPodmiotu = new TIdentyfikatorOsobyNiefizycznej
				{
					PelnaNazwa = mainBranchData.PelnaNazwa,
					NIP = mainBranchData.Nip.NormalizeNip(),
					REGON = mainBranchData.Regon
				},
				AdresPodmiotu = _mapper.Map<TAdresPolski>(mainBranchData.Adres)
			};
		}
	}
}
