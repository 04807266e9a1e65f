/*
 * Exports correction invoices issued for a date. The correction headers are loaded first, and then
 * the aggregated entries of each one are loaded by its Id. The result holds three arrays: headers,
 * entries, and correction lines that tie each correction to the invoice it corrects. GetPrefix is
 * shared by the header and correction formatters, so both lines of one document carry the same
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelroTro.Ogolne.Consts;
using SelroTro.Ogolne.Extensions;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters {
    public class XpertisInvoiceCorrectionsExporter : XpertisExporterBase, IXpertisExporter {
        private readonly IXpertisInvoiceRepository _xpertisRepository;

        public XpertisInvoiceCorrectionsExporter(IXpertisInvoiceRepository xpertisRepository) {
            _xpertisRepository = xpertisRepository;
        }

        public XpertisOutput Export(DateTime dateTime) {
            // Despite its singular name, this array holds every correction for the date.
            XpertisCorrectionInvoice[] invoice = _xpertisRepository.QueryCorrectionInvoices(dateTime);
            List<XpertisCorrectionInvoiceEntry> list = new List<XpertisCorrectionInvoiceEntry>();
            foreach (XpertisCorrectionInvoice xpertisCorrectionInvoice in invoice) {
                // The repository is called once per correction, and entries are appended in
                // correction order, so Entries is grouped in the same order as Headers.
                list.AddRange(_xpertisRepository.QueryAggregatedCorrectionInvoiceEntries(xpertisCorrectionInvoice.Id));
            }

            // Headers and Corrections are both projected from the same array, so index i in each
            // refers to the same correction.
            return new XpertisOutput {
                Headers = invoice.Select(FormatHeaderLine).ToArray(),
                Entries = list.Select(FormatEntryLine).ToArray(),
                Corrections = invoice.Select(FormatCorrectionLine).ToArray()
            };
        }

        public XpertisExportType Type {
            // The same type value is returned by the invoice, JPK and receipt exporters in this
            // folder.
            get { return XpertisExportType.XpertisKorekty1; }
        }

        private string FormatEntryLine(XpertisCorrectionInvoiceEntry invoiceEntry) {
            string invoiceNumber = XpertisFormatters.FormatDocumentNumber(invoiceEntry.InvoiceNumber);
            return FormatEntryLine(invoiceNumber, invoiceEntry);
        }

        private string FormatHeaderLine(XpertisCorrectionInvoice invoice) {
            string prefix = GetPrefix(invoice);
            string number = XpertisFormatters.FormatDocumentNumber(invoice.Number);

            // IssueDate is passed for both the issue-date and transaction-date columns.
            return FormatHeaderLine(prefix, number, invoice.IssueDate, invoice.IssueDate, invoice.DefaultCurrencyGrossWorth,
                                    invoice.Description, invoice);
        }

        private string FormatCorrectionLine(XpertisCorrectionInvoice invoice) {
            string prefix = GetPrefix(invoice);
            string number = XpertisFormatters.FormatDocumentNumber(invoice.Number);
            string correctedInvoiceNumber = XpertisFormatters.FormatDocumentNumber(invoice.CorrectedInvoiceNumber);

            // The prefix is written without padding, the correction number is padded to 20, and
            // the branch and corrected invoice number follow with no separators.
            return string.Format("{0}{1,-20}{2}{3}", prefix, number, invoice.BranchId, correctedInvoiceNumber);
        }

        /// <summary>
        /// Any contractor type other than Eu or Other keeps "KOR". An Eu contractor gives "KEU" and
        /// Other gives "KWO".
        /// </summary>
        private string GetPrefix(XpertisCorrectionInvoice invoice) {
            var prefix = "KOR";
            if (invoice.ContractorType == ContractorType.Eu) {
                prefix = "KEU";
            }
            else if (invoice.ContractorType == ContractorType.Other) {
                prefix = "KWO";
            }
            return prefix;
        }
    }
}
