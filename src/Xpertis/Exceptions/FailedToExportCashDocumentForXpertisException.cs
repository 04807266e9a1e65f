/*
 * Exception for a cash document entry that could not be exported. Its Polish message names the
 * entry's cash document number and report number and wraps the causing exception.
 */
using System;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exceptions
{
	using Models;

	public class FailedToExportCashDocumentForXpertisException : Exception
	{
		public FailedToExportCashDocumentForXpertisException(XpertisCashRegistryReportEntry entry, Exception e) : base(
			"Nie udało się wyeksportować pozycji dla dokumentu kasowego: [" + entry.CashRegistryDocumentNumber + "] z raportu: [" + entry.CashRegistryReportNumber + "]",
			e)
		{
		}
	}
}
