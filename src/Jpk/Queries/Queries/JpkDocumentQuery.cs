/*
 * Date range and currency id shared by invoice and order queries. The empty subclasses exist only
 * to give each handler its own query type.
 */
using System;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries
{
	public class JpkDocumentQuery
	{
		public DateTime DateFrom { get; set; }
		public DateTime DateTo { get; set; }
		public int CurrencyId { get; set; }
	}

	public class JpkInvoicesQuery : JpkDocumentQuery
	{
	}

	public class JpkOrdersQuery : JpkDocumentQuery
	{
	}
}
