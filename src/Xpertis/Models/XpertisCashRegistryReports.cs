/*
 * Data carried through the cash-registry export: report headers, their entries, and the result
 * pairing both. Entries point back to their report by report number and registry id, not by object
 * reference.
 */
using System;
using System.Collections.Generic;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    /// <summary>
    /// Holds the queried reports and the flattened entries of all of them, in the order they were
    /// fetched.
    /// </summary>
    public class XpertisCashRegistryExportResult
    {
        public XpertisCashRegistryExportResult(IEnumerable<XpertisCashRegistryReport> reports, IEnumerable<XpertisCashRegistryReportEntry> entries)
        {
            Reports = reports;
            Entries = entries;
        }

        public IEnumerable<XpertisCashRegistryReport> Reports { get; }
        public IEnumerable<XpertisCashRegistryReportEntry> Entries { get; }
    }

    public class XpertisCashRegistryReport
    {
        public int Id { get; set; }
        public string CashRegistryReportNumber { get; set; }
        public int CashRegistryId { get; set; }
        public DateTime OpeningDate { get; set; }
        public DateTime ClosingDate { get; set; }
    }

    public class XpertisCashRegistryReportEntry : IReceiptNumberParameters
    {
        public XpertisCashRegistryReportEntry()
        {
            // Starts empty, so the formatted contractor code becomes 00000 when none is loaded.
            this.ContractorFiks = string.Empty;
        }

        public string CashRegistryReportNumber { get; set; }
        public string CashRegistryDocumentNumber { get; set; }
        public string SalesDocumentNumber { get; set; }
        public DateTime SalesDocumentIssueDate { get; set; }
        public int CashRegistryId { get; set; }
        public decimal Worth { get; set; }
        public string Description { get; set; }
        public string ContractorFiks { get; set; }

        /// <summary>
        /// Receipt numbers built from an entry use the sales document's issue date.
        /// </summary>
        public DateTime IssueDate => this.SalesDocumentIssueDate;

        public int BranchId { get; set; }
    }
}
