/*
 * Invoice line tied to its invoice by number, whose worth carries the default-currency conversion.
 */
namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public class XpertisInvoiceEntry
    {
        public string InvoiceNumber { get; set; }
        public int BranchId { get; set; }
        public IAmountDefaultCurrency Worth { get; set; }
    }
}
