/*
 * Invoice that also carries the purchase document's own number, which starts empty rather than
 * null.
 */
namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public class XpertisPurchaseInvoice : XpertisInvoice
    {
        public XpertisPurchaseInvoice()
        {
            this.PurchaseInvoiceNumber = string.Empty;
        }

        public string PurchaseInvoiceNumber { get; set; }
    }
}
