/*
 * Answers an invoice query for a date range and currency by loading invoice headers and rows,
 * merging them, and turning each header into a FakturaJpk through the factory. Headers are first
 * deduplicated by Id. Each buyer is then replaced by historical contractor data wherever the
 * repository returns some. Rows are then grouped by faktura_id and stored as the matching header's
 * Wiersze. The header dictionary must exist before rows are assigned, because assignment finds
 * headers by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries;
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;
using DalraRo.Integracje.Exports.Accounting.Jpk.Factories;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers
{
	public class JpkInvoiceQueryHandler : IJpkInvoiceQueryHandler
	{
		private readonly IJpkInvoiceRepository _jpkInvoiceRepository;
		private readonly IFakturaJpkFactory _factory;

		public JpkInvoiceQueryHandler(IJpkInvoiceRepository jpkInvoiceRepository, IFakturaJpkFactory factory)
		{
			_jpkInvoiceRepository = jpkInvoiceRepository;
			_factory = factory;
		}

		public FakturaJpk[] Handle(JpkInvoicesQuery query)
		{
			// Repeated header Ids keep only their first occurrence, so ToDictionary never sees a
			// duplicate key.
			var invoiceHeaders = _jpkInvoiceRepository.QueryInvoiceHeaders(query.DateFrom, query.DateTo, query.CurrencyId).GroupBy(x => x.Id).Select(group => group.First()).ToDictionary(x => x.Id);
			AssignContractorHistoricalData(invoiceHeaders.Values);
			var invoicesRows = _jpkInvoiceRepository.QueryInvoiceEntries(query.DateFrom, query.DateTo, query.CurrencyId);
			AssignInvoiceRowWithInvoiceHeaders(invoicesRows, invoiceHeaders);
			return invoiceHeaders.Values.Select(_factory.Create).ToArray();
		}

		private void AssignContractorHistoricalData(IEnumerable<FakturaDto> invoices)
		{
			foreach (FakturaDto invoice in invoices)
			{
				DanePodmiotuDto contractorHistoricalData = _jpkInvoiceRepository.QueryContractorHistoricalData(invoice);
				if (contractorHistoricalData != null)
				{
					invoice.Nabywca = contractorHistoricalData;
				}
			}
		}

		private void AssignInvoiceRowWithInvoiceHeaders(IEnumerable<FakturaWierszDto> invoicesRows, IDictionary<long, FakturaDto> invoices)
		{
			foreach (var group in invoicesRows.GroupBy(x => x.faktura_id))
			{
				// A group of rows whose faktura_id has no loaded header aborts the whole query
				// with an exception. Headers with no rows are left untouched.
				if (invoices.TryGetValue(group.Key, out FakturaDto invoiceHeader))
				{
					invoiceHeader.Wiersze = group.ToArray();
				}
				else
				{
					throw new InvalidOperationException($"Znaleziono pozycje dla dokumentu o id [{group.Key}] ale nie znaleziono nagłówka dokumentu!");
				}
			}
		}
	}
}
