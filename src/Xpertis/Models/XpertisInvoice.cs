/*
 * Invoice header shared by the invoice exports, which correction and purchase invoices extend. An
 * exchange rate of 1 marks a document in the default currency: the public rate then reads 0, and
 * so does the document-currency gross. The converted gross rounds net and VAT separately before
 * summing them. The description gives a payment-method label chosen from two flags.
 */
using System;
using SelroTro.Ogolne.Consts;
using Math = System.Math;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public class XpertisInvoice
    {
        /// <summary>
        /// Raw rate as assigned; the public getter hides a value of 1, but the conversion uses it
        /// unchanged.
        /// </summary>
        private decimal _exchangeRate;

        public XpertisInvoice()
        {
            this.ContractorFiks = string.Empty;
        }

        public int Id { get; set; }
        public string Number { get; set; }
        public int BranchId { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime TransactionDate { get; set; }
        public DateTime PaymentTerm { get; set; }
        public string ContractorFiks { get; set; }
        public decimal NetWorth { get; set; }
        public decimal VatWorth { get; set; }
        public string CurrencySymbol { get; set; }

        public virtual decimal DocumentCurrencyGrossWorth
        {
            get
            {
                // Rate 1 gives 0; any other rate gives the unconverted net plus VAT.
                return this._exchangeRate == 1 ? 0 : GrossWorth;
            }
        }

        protected decimal GrossWorth => NetWorth + VatWorth;

        /// <summary>
        /// Net 100.00 and VAT 23.00: rate 1 gives 123.00, rate 4.1234 gives 412.34 + 94.84 =
        /// 507.18.
        /// </summary>
        public virtual decimal DefaultCurrencyGrossWorth => Math.Round((NetWorth * this._exchangeRate), 2, MidpointRounding.AwayFromZero) +
                    Math.Round((VatWorth * this._exchangeRate), 2, MidpointRounding.AwayFromZero);

       
        public virtual decimal ExchangeRate
        {
            get { return this._exchangeRate == 1 ? 0 : this._exchangeRate; }
            set { this._exchangeRate = value; }
        }

        public ContractorType ContractorType { get; set; }

        public bool IsCashPayment { get; set; }
        public bool IsCardPayment { get; set; }

        public string Description
        {
            get 
            {
                // Wire transfer is the default; card wins over cash when both flags are set.
                var paymentMethod = Consts.PaymentMethods.WireTransfer;
                if (this.IsCashPayment)
                {
                    paymentMethod = Consts.PaymentMethods.Cash;
                }

                if (this.IsCardPayment)
                {
                    paymentMethod = Consts.PaymentMethods.Card;
                }

                return paymentMethod.ReplacePolishCharacters();
            }
        }

        public string MPP { get; set; }
        public string GTU_InvoiceItems { get; set; }
        public string GTU_Invoice { get; set; }
        public string GTU_InvoiceType { get; set; }
    }
}
