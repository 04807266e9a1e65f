/*
 * Receipt line whose worth is stored as gross, with net and VAT derived from it; its receipt
 * number is built from date and branch exactly as the receipt header's own number is.
 */
using System;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public class XpertisReceiptEntry : IReceiptNumberParameters
    {
        public DateTime IssueDate { get; set; }
        public int BranchId { get; set; }
        public bool IsCardPayment { get; set; }
        public AmountFromGross Worth { get; set; }
        public string ReceiptNumber => this.FormatReceiptNumber();
    }
}
