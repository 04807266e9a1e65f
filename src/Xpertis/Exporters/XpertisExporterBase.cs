/*
 * Builds the fixed-width text lines of an accounting export: header and entry lines for invoices,
 * and header and entry lines for receipts. Each method fills one composite format string column by
 * column, with amounts, dates and rates going through XpertisFormatters. A positive width in the
 * string pads on the left and a negative width pads on the right. Neither ever truncates, so a
 * value longer than its width shifts every later column. Derived exporters supply the document
 * prefix and the already formatted number, so the same number ends up in headers and in their
 * entries.
 */
using System;
using SelroTro.Ogolne.Extensions;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters {
    public abstract class XpertisExporterBase {
        protected string FormatHeaderLine(string prefix, string number, DateTime issueDate, DateTime transactionDate, decimal grossWorth, string description, XpertisInvoice invoice, bool isSkonto = false) {
            // The currency block is the symbol left-aligned in 3 characters, the document-currency
            // gross worth right-aligned in 15, and the rate right-aligned in 16. "PL" becomes "PL
            // " and "EUR" fills the width exactly.
            string exchangeRates = string.Format("{0,-3}{1,15}{2,16}", invoice.CurrencySymbol,
                XpertisFormatters.Format(invoice.DocumentCurrencyGrossWorth),
                XpertisFormatters.FormatExchangeRate(invoice.ExchangeRate));

            // A literal space follows the 14-wide gross worth. The description is padded to 37
            // characters and the GTU fields to 70, 25 and 6. isSkonto defaults to false, so
            // ordinary callers omit it.
            return string.Format("{0,3}{1,-20}{2}{3,2}{4}{5}{6}{7,14} " +
                                 "{8}{9,-37}{10}{11,-1}{12,-70}{13,-25}{14,-6}",
                prefix,
                number,
                isSkonto.ToDbBool(),
                invoice.BranchId,
                XpertisFormatters.Format(issueDate),
                XpertisFormatters.Format(transactionDate),
                XpertisFormatters.FormatContractorFiks(invoice.ContractorFiks),
                XpertisFormatters.Format(grossWorth),
                XpertisFormatters.Format(invoice.PaymentTerm),
                description,
                exchangeRates,
                invoice.MPP,
                invoice.GTU_InvoiceItems,
                invoice.GTU_Invoice,
                invoice.GTU_InvoiceType
            );
        }

        protected string FormatEntryLine(string number, XpertisInvoiceEntry invoiceEntry) {
            // The ":00" on the VAT column gives two digits, so 5 prints as "05" and 23 as "23".
            // Default-currency net, VAT and gross precede the document-currency block.
            return string.Format("{0,-20}{1}{2,2:00}{3,15}{4,15}{5,15} {6}{7,16}{8,16}{9,15} {10,15}",
                number,
                invoiceEntry.BranchId,
                invoiceEntry.Worth.PercentVat,
                XpertisFormatters.Format(invoiceEntry.Worth.DefaultCurrencyNetWorth),
                XpertisFormatters.Format(invoiceEntry.Worth.DefaultCurrencyVatWorth),
                XpertisFormatters.Format(invoiceEntry.Worth.DefaultCurrencyGrossWorth),
                invoiceEntry.Worth.CurrencySymbol,
                XpertisFormatters.Format(invoiceEntry.Worth.NetWorth),
                XpertisFormatters.FormatExchangeRate(invoiceEntry.Worth.ExchangeRate),
                XpertisFormatters.FormatExchangeRate(invoiceEntry.Worth.ExchangeRate),
                XpertisFormatters.Format(invoiceEntry.Worth.GrossWorth));
        }

        protected string FormatHeaderLine(string prefix, string number, XpertisReceipt receipt) {
            // The literal "N " comes right after the number. IssueDate fills the two date columns
            // and also the slot where invoices carry the payment term. The contractor code arrives
            // already formatted from the receipt, and the description is padded to 15.
            return string.Format("{0,3}{1,-20}N {2}{3}{4}{5}{6,14} {7}{8,-15}",
                prefix,
                number,
                receipt.BranchId,
                XpertisFormatters.Format(receipt.IssueDate),
                XpertisFormatters.Format(receipt.IssueDate),
                receipt.FormattedContractorFiks,
                XpertisFormatters.Format(receipt.GrossWorth),
                XpertisFormatters.Format(receipt.IssueDate),
                receipt.Description
            );
        }

        protected string FormatEntryLine(string number, XpertisReceiptEntry receiptEntry) {
            // Receipt entries stop after net, VAT and gross, with no currency or exchange-rate
            // columns.
            return string.Format("{0,-20}{1}{2,2:00}{3,15}{4,15}{5,15}",
                number,
                receiptEntry.BranchId,
                receiptEntry.Worth.PercentVat,
                XpertisFormatters.Format(receiptEntry.Worth.NetWorth),
                XpertisFormatters.Format(receiptEntry.Worth.VatWorth),
                XpertisFormatters.Format(receiptEntry.Worth.GrossWorth)
            );
        }
    }
}
