/*
 * Returns true only for the two listed consignment issue document types, which take the sale
 * document number, and false for every other type.
 */
using SelroTro.Ogolne.Consts;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Queries
{
	public static class DepotReleaseDocumentTypeHelper
	{
		public static bool ShouldUseSaleDocumentNumber(DocumentType documentType)
		{
			return documentType == DocumentType.GrnKonsygnacjaWydawaniaKlientowi || documentType == DocumentType.GrnKonsygnacjaWydanieDoHaloWarsztat;
		}
	}
}
