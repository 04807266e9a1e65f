/*
 * Purchase invoice line carrying the purchase document number, initialised to empty so it is not
 * null unless set that way.
 */
namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public class XpertisPurchaseInvoiceEntry : XpertisInvoiceEntry
    {
        public XpertisPurchaseInvoiceEntry()
        {
            this.PurchaseInvoiceNumber = string.Empty;
        }
        public string PurchaseInvoiceNumber { get; set; }
    }
}
