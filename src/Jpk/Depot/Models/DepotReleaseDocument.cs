/*
 * Holds one depot release document built from grouped entry rows. Its net worth is summed from the
 * entries' worths each time it is read.
 */
using System;
using System.Linq;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Models
{
    public class DepotReleaseDocument
    {
        public string AccountingDocumentNumber { get; set; }
        public DateTime IssueDate { get; set; }
        public string Contractor { get; set; }
        public Entry[] Entries { get; set; }
        /// <summary>
        /// Sum throws if Entries is null, and an empty array gives zero.
        /// </summary>
        public decimal NetWorth => Entries.Sum(x => x.EntryWorth);
        public string SaleDocumentNumber { get; set; }
        public DateTime SaleDocumentDate { get; set; }
    }
}
