/*
 * Exports sales invoices for a date. The headers are loaded first, then each invoice's aggregated
 * entries are loaded by its Id, and both are formatted through the base class into Headers and
 * Entries. The header prefix depends on the contractor type. No correction lines are produced.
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
    public class XpertisInvoiceExporter : XpertisExporterBase, IXpertisExporter {
        private readonly IXpertisInvoiceRepository _xpertisRepository;

        public XpertisInvoiceExporter(IXpertisInvoiceRepository xpertisRepository) {
            _xpertisRepository = xpertisRepository;
        }

        public XpertisOutput Export(DateTime dateTime) {
            XpertisInvoice[] invoices = _xpertisRepository.QueryInvoices(dateTime);
            List<XpertisInvoiceEntry> entries = new List<XpertisInvoiceEntry>();
            foreach (XpertisInvoice invoice in invoices) {
                // One repository call is made per invoice, and the entries keep the invoices'
                // order.
                entries.AddRange(_xpertisRepository.QueryAggregatedInvoiceEntries(invoice.Id));
            }

            return new XpertisOutput {
                Headers = invoices.Select(FormatHeaderLine).ToArray(),
                Entries = entries.Select(FormatEntryLine).ToArray()
            };
        }

        public XpertisExportType Type {
            get { return XpertisExportType.XpertisKorekty1; }
        }

        private string FormatHeaderLine(XpertisInvoice invoice) {
            string number = XpertisFormatters.FormatDocumentNumber(invoice.Number);
            // "FAK" is the fallback for every contractor type except Eu ("FEU") and Other ("FWO").
            string prefix = "FAK";
            if (invoice.ContractorType == ContractorType.Eu) {
                prefix = "FEU";
            }
            else if (invoice.ContractorType == ContractorType.Other) {
                prefix = "FWO";
            }
            // Unlike corrections, this passes a separate TransactionDate for the second date
            // column.
            return FormatHeaderLine(prefix, number, invoice.IssueDate, invoice.TransactionDate, invoice.DefaultCurrencyGrossWorth,
                                    invoice.Description, invoice);
        }

        private string FormatEntryLine(XpertisInvoiceEntry invoiceEntry) {
            // The entry is keyed by the same formatted number as its header, which lets lines be
            // matched to their invoice.
            string invoiceNumber = XpertisFormatters.FormatDocumentNumber(invoiceEntry.InvoiceNumber);
            return FormatEntryLine(invoiceNumber, invoiceEntry);
        }
    }
}
