/*
 * Receipt header for the export, identified by issue date and branch rather than by a stored
 * number. It reports only cash or card payment, never wire transfer, and carries no contractor.
 */
using System;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public class XpertisReceipt : IReceiptNumberParameters
    {
        public int BranchId { get; set; }
        public DateTime IssueDate { get; set; }
        public bool IsCardPayment { get; set; }
        public decimal NetWorth { get; set; }
        public decimal VatWorth { get; set; }
        public decimal GrossWorth => NetWorth + VatWorth;

        public string Description => (this.IsCardPayment ? Consts.PaymentMethods.Card : Consts.PaymentMethods.Cash).ReplacePolishCharacters();

        /// <summary>
        /// Example: branch 4 on 2013-03-05 gives 2013/03/05/4.
        /// </summary>
        public string Number => this.FormatReceiptNumber();

        /// <summary>
        /// Always 00000, since an empty code is padded to five zeros.
        /// </summary>
        public string FormattedContractorFiks => XpertisFormatters.FormatContractorFiks(string.Empty);

        public string MPP { get; set; }
        public string GTU_InvoiceItems { get; set; }
        public string GTU_Invoice { get; set; }
        public string GTU_InvoiceType { get; set; }
    }
}
