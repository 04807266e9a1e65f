/*
 * Invoice line with article name, quantity, worth and unit price, all fixed by the constructor and
 * read-only afterwards; only the unit can be assigned later.
 */
using SelroTro.Ogolne.Pozycje;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public class XpertisJpkInvoiceEntry
    {
        public XpertisJpkInvoiceEntry(string invoiceNumber, string articleName, EntryQuantity quantity, EntryWorth worth, EntryUnitPrice unitPrice)
        {
            this.InvoiceNumber = invoiceNumber;
            this.ArticleName = articleName;
            this.Quantity = quantity;
            this.Worth = worth;
            this.UnitPrice = unitPrice;
        }

        public string InvoiceNumber { get; }
        public string ArticleName { get; }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned.
        /// </summary>
        public string Unit { get; set; }
        public EntryWorth Worth { get; }
        public EntryUnitPrice UnitPrice { get; }
        public EntryQuantity Quantity { get; }
    }
}
