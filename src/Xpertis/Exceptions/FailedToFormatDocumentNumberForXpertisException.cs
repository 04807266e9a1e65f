/*
 * Exception wrapping a failure to format a document number for XPERTIS. Its Polish message
 * includes the unformatted number.
 */
using System;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exceptions
{
	public class FailedToFormatDocumentNumberForXpertisException : Exception
	{
		public FailedToFormatDocumentNumberForXpertisException(string documentNumber, Exception inner) : base(
			"Nie udało się sformatować numeru dokumentu dla XPERTIS [" + documentNumber + "]",
			inner)
		{
		}
	}
}
