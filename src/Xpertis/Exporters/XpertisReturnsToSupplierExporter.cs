/*
 * Exports supplier returns for one date as XPERTIS text lines. It loads the return invoices, then
 * queries aggregated entries separately for each invoice Id and collects them into one list.
 * Headers and entries are both written by the base class formatters. Headers use the KZA code with
 * a negated gross worth, and each entry's Worth is inverted before it is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters
{
	public class XpertisReturnsToSupplierExporter : XpertisExporterBase, IXpertisExporter
	{
		private readonly IXpertisPurchasesRepository _xpertisRepository;

		public XpertisReturnsToSupplierExporter(IXpertisPurchasesRepository xpertisRepository)
		{
			_xpertisRepository = xpertisRepository;
		}

		public XpertisExportType Type => XpertisExportType.ReturnsToSupplier;

		public XpertisOutput Export(DateTime dateTime)
		{
			XpertisPurchaseInvoice[] xpertisPurchaseInvoices = _xpertisRepository.QueryReturnToSupplierInvoices(dateTime);

			var xpertisPurchaseInvoiceEntries = new List<XpertisPurchaseInvoiceEntry>();
			foreach (XpertisPurchaseInvoice invoice in xpertisPurchaseInvoices)
			{
				IEnumerable<XpertisPurchaseInvoiceEntry> invoiceEntries = _xpertisRepository.QueryAggregatedReturnToSupplierInvoiceEntries(invoice.Id);
				xpertisPurchaseInvoiceEntries.AddRange(invoiceEntries);
			}

			return new XpertisOutput
			{
				Headers = xpertisPurchaseInvoices.Select(FormatHeaderLine).ToArray(),
				Entries = xpertisPurchaseInvoiceEntries.Select(FormatEntryLine).ToArray()
			};
		}

		private string FormatHeaderLine(XpertisPurchaseInvoice invoice)
		{
			string documentNumber = XpertisFormatters.FormatDocumentNumber(invoice.Number);
			// The description is left-aligned in 16 characters and the formatted number in 21, and
			// then Polish characters are replaced. Values longer than their width are not cut, so
			// the line simply grows.
			string description = XpertisFormatters.ReplacePolishCharacters($"{invoice.Description,-16}{documentNumber,-21}");
			// Gross worth in the default currency is negated, so a return worth 100.00 is written
			// as -100.00.
			decimal converted = -invoice.DefaultCurrencyGrossWorth;
			return FormatHeaderLine("KZA",
				XpertisFormatters.FormatPurchaseInvoiceNumber(invoice.PurchaseInvoiceNumber),
				invoice.TransactionDate,
				invoice.IssueDate,
				converted,
				description,
				invoice,
				false);
		}

		private string FormatEntryLine(XpertisPurchaseInvoiceEntry invoiceEntry)
		{
			invoiceEntry.Worth.Invert();
			return FormatEntryLine(XpertisFormatters.FormatPurchaseInvoiceNumber(invoiceEntry.PurchaseInvoiceNumber), invoiceEntry);
		}
	}
}
