/*
 * Describes one depot document line. Its net worth comes from a shared calculator over unit price,
 * quantity and exchange rate, and both accounting numbers switch on the same document-type test.
 */
using SelroTro.Ogolne.Consts;
using SelroTro.Ogolne.Pozycje;
using DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Queries;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Models
{
    public class Entry
    {
        /// <summary>
        /// When the type test is true this is DocumentNumber and AccountingSaleDocumentNumber
        /// returns SaleDocumentNumber. Otherwise this is SaleDocumentNumber and the sale number is
        /// null.
        /// </summary>
        public string AccountingDocumentNumber
        {
            get { return IsDepotRelease ? DocumentNumber : SaleDocumentNumber; }
        }

        private bool IsDepotRelease =>
            DepotReleaseDocumentTypeHelper.ShouldUseSaleDocumentNumber(DepotDocumentType);

        public string DocumentNumber { get; set; }
        public string EntryTitle { get; set; }
        public decimal Quantity { get; set; }
        public string Unit { get; set; }
        public decimal NetUnitPrice { get; set; }
        public decimal ExchangeRate { get; set; }

        /// <summary>
        /// Recomputed on every read rather than stored.
        /// </summary>
        public decimal EntryWorth =>
            EntryCalculatorHelpers.CalculateNetWorth(
                NetUnitPrice,
                Quantity,
                ExchangeRate
                );

        public DocumentType DepotDocumentType { get; set; }
        public string AccountingSaleDocumentNumber
        {
            get { return IsDepotRelease ? SaleDocumentNumber : null; }
        }
        public string SaleDocumentNumber { get; set; }
    }
}
