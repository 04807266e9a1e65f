/*
 * Exports receipt corrections for a date. Headers and aggregated entries each come from one
 * date-based query, with no loop per receipt. Both are numbered with the "GS " prefix and
 * formatted by the shared base with header type "PAR".
 */
using System;
using System.Linq;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters {
    public class XpertisReceiptCorrectionsExporter : XpertisExporterBase, IXpertisExporter {
        /// <summary>
        /// The trailing space separates the prefix from the receipt number, so "12" becomes "GS
        /// 12".
        /// </summary>
        private const string DocumentTypePrefix = "GS ";
        private readonly IXpertisReceiptsRepository _xpertisRepository;

        public XpertisReceiptCorrectionsExporter(IXpertisReceiptsRepository xpertisRepository) {
            _xpertisRepository = xpertisRepository;
        }

        public XpertisExportType Type {
            get { return XpertisExportType.XpertisKorekty1; }
        }

        public XpertisOutput Export(DateTime dateTime) {
            XpertisReceipt[] headers = _xpertisRepository.QueryReceiptCorrections(dateTime);
            // Entries are fetched by date, not per header, so their order relative to Headers
            // depends on the repository.
            XpertisReceiptEntry[] entries = _xpertisRepository.QueryAggregatedReceiptCorrectionEntries(dateTime);

            return new XpertisOutput {
                Headers = headers.Select(FormatHeaderLine).ToArray(),
                Entries = entries.Select(FormatEntryLine).ToArray()
            };
        }

        private string FormatEntryLine(XpertisReceiptEntry receiptEntry) {
            string number = DocumentTypePrefix + receiptEntry.ReceiptNumber;
            return FormatEntryLine(number, receiptEntry);
        }

        private string FormatHeaderLine(XpertisReceipt receipt) {
            string number = DocumentTypePrefix + receipt.Number;
            // The header type is the same "PAR" as ordinary receipts. Only the "GS " number prefix
            // tells them apart.
            return FormatHeaderLine("PAR", number, receipt);
        }
    }
}
