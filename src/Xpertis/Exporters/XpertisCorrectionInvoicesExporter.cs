/*
 * Builds the correction invoice export for a date from the invoice repository. Each correction
 * invoice yields one header line and one correction line, in query order. Its aggregated entries,
 * fetched with one query per invoice, become one flat array of entry lines. The three-letter
 * prefix follows the contractor type, and the header and entry layouts come from the inherited
 * base formatter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SelroTro.Ogolne.Consts;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Exceptions;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters
{
    public class XpertisCorrectionInvoicesExporter : XpertisExporterBase, IXpertisExporter
    {
        private readonly IXpertisInvoiceRepository _xpertisRepository;

        public XpertisCorrectionInvoicesExporter(IXpertisInvoiceRepository xpertisRepository)
        {
            this._xpertisRepository = xpertisRepository;
        }

        public XpertisExportType Type => XpertisExportType.K;

        public XpertisOutput Export(DateTime dateTime)
        {
            XpertisCorrectionInvoice[] xpertisInvoices = this._xpertisRepository.QueryCorrectionInvoices(dateTime);
            List<XpertisCorrectionInvoiceEntry> invoiceEntries = new List<XpertisCorrectionInvoiceEntry>();
            foreach (XpertisCorrectionInvoice invoice in xpertisInvoices)
            {
                invoiceEntries.AddRange(this._xpertisRepository.QueryAggregatedCorrectionInvoiceEntries(invoice.Id));
            }

            var output = new XpertisOutput
            {
                Headers = xpertisInvoices.Select(this.FormatHeaderLine).ToArray(),
                Entries = invoiceEntries.Select(this.FormatEntryLine).ToArray(),
                Corrections = xpertisInvoices.Select(this.FormatCorrectionLine).ToArray()
            };
            return output;
        }

        private string FormatEntryLine(XpertisCorrectionInvoiceEntry invoiceEntry)
        {
            var invoiceNumber = XpertisFormatters.FormatDocumentNumber(invoiceEntry.InvoiceNumber);
            // The number is reformatted first, so a malformed entry number throws from
            // FormatDocumentNumber before the base layout runs.
            return this.FormatEntryLine(invoiceNumber, invoiceEntry);
        }

        private string FormatCorrectionLine(XpertisCorrectionInvoice invoice)
        {
            var prefix = this.GetPrefix(invoice);
            var numerDok = XpertisFormatters.FormatDocumentNumber(invoice.Number);
            var oryginalnyNumerDok = XpertisFormatters.FormatDocumentNumber(invoice.CorrectedInvoiceNumber);
            // Columns run together: prefix, correcting number left-aligned in 20, branch id, then
            // the corrected invoice number.
            var line = $"{prefix}{numerDok,-20}{invoice.BranchId}{oryginalnyNumerDok}";
            return line;
        }

        private string FormatHeaderLine(XpertisCorrectionInvoice invoice)
        {
            var prefix = this.GetPrefix(invoice);
            var numerDok = XpertisFormatters.FormatDocumentNumber(invoice.Number);

            var detpoz1 = invoice.DefaultCurrencyGrossWorth;

            // The issue date goes in both as a bare date and in full; the last argument is always
            // false, where the collective exporter passes Skonto.
            return this.FormatHeaderLine(prefix, numerDok, invoice.IssueDate.Date, invoice.IssueDate, detpoz1, invoice.Description, invoice, false);
        }

        private string GetPrefix(XpertisInvoice invoice)
        {
            string prefix = "KOR"; //B2C

            // Only Contractor and Worker override the default prefix; every other contractor type
            // keeps it.
            if (invoice.ContractorType == ContractorType.Contractor)
            {
                prefix = "KEU";
            }

            if (invoice.ContractorType == ContractorType.Worker)
            {
                prefix = "KWO";
            }

            return prefix;
        }
    }
}
