/*
 * Fills the goods receipt, release and goods issue sections of a JPK_MAG document by mapping
 * repository results to the schema types. When there is at least one document, a section gets its
 * headers, its rows and a control of their count (as text) and the sum of the header values. With
 * no documents a section stays null and its rows are not mapped. Receipts and issues read headers
 * and rows through two separate repository calls, while releases come from one handler call whose
 * documents carry their own entries.
 */
using System.Linq;
using DalraRo.Integrations.Jpk.Definitions.Queries;
using DalraRo.Integrations.Jpk.Definitions.Xml.JpkMag;
using JPK = DalraRo.Integrations.Jpk.Definitions.Xml.JpkMag.JPK;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Queries
{
	/// <summary>
	/// The three document sections; a section with no documents stays out of the file.
	/// </summary>
	public partial class ExportJpkMagQueryHandler
	{
		private void FillGoodsReceiptSection(JPK jpkMag, ExportJpkMagQuery query)
		{
			var documents = _mapper.Map<JPKPZPZWartosc[]>(_depotGoodsReceiptRepository.QueryDocuments(query));
			if (documents.Length == 0)
			{
				return;
			}

			jpkMag.PZ = new JPKPZ
			{
				PZWartosc = documents,
				PZWiersz = _mapper.Map<JPKPZPZWiersz[]>(_depotGoodsReceiptRepository.QueryDocumentEntries(query)),
				PZCtrl = new JPKPZPZCtrl { LiczbaPZ = documents.Length.ToString(), SumaPZ = documents.Sum(x => x.WartoscPZ) }
			};
		}

		private void FillDepotReleaseSection(JPK jpkMag, ExportJpkMagQuery query)
		{
			// The handler's result serves for both headers and rows, so rows are flattened in the
			// order of their documents.
			var releaseDocuments = _depotReleaseDocumentsQueryHandler.Handle(query);
			var documents = _mapper.Map<JPKWZWZWartosc[]>(releaseDocuments);
			if (documents.Length == 0)
			{
				return;
			}

			jpkMag.WZ = new JPKWZ
			{
				WZWartosc = documents,
				WZWiersz = _mapper.Map<JPKWZWZWiersz[]>(releaseDocuments.SelectMany(x => x.Entries).ToArray()),
				WZCtrl = new JPKWZWZCtrl { LiczbaWZ = documents.Length.ToString(), SumaWZ = documents.Sum(x => x.WartoscWZ) }
			};
		}

		private void FillGoodsIssueSection(JPK jpkMag, ExportJpkMagQuery query)
		{
			var documents = _mapper.Map<JPKRWRWWartosc[]>(_depotGoodsIssueRepository.QueryDocuments(query));
			if (documents.Length == 0)
			{
				return;
			}

			jpkMag.RW = new JPKRW
			{
				RWWartosc = documents,
				RWWiersz = _mapper.Map<JPKRWRWWiersz[]>(_depotGoodsIssueRepository.QueryDocumentEntries(query)),
				RWCtrl = new JPKRWRWCtrl { LiczbaRW = documents.Length.ToString(), SumaRW = documents.Sum(x => x.WartoscRW) }
			};
		}
	}
}
