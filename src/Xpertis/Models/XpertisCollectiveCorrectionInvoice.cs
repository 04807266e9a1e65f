/*
 * Collective correction invoice whose default-currency net and VAT are supplied directly rather
 * than converted, so its exchange rate always reads 0 and any assigned rate is discarded.
 */
namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public class XpertisCollectiveCorrectionInvoice : XpertisInvoice
    {
        public string CorrectedInvoiceNumber { get; set; }
        public bool Skonto { get; set; }
        public decimal DefaultCurrencyNetWorth { get; set; }
        public decimal DefaultCurrencyVatWorth { get; set; }

        public override decimal DefaultCurrencyGrossWorth => this.DefaultCurrencyNetWorth + this.DefaultCurrencyVatWorth;
        /// <summary>
        /// Gross equal to the default-currency gross gives 0; otherwise the base returns plain
        /// gross, because its rate field stays 0 here.
        /// </summary>
        public override decimal DocumentCurrencyGrossWorth => this.GrossWorth == this.DefaultCurrencyGrossWorth ? 0 : base.DocumentCurrencyGrossWorth;

        public override decimal ExchangeRate
        {
            get { return 0; }
            set { }
        }
    }
}
