/*
 * Entry of a correction invoice; it adds nothing to the base invoice entry beyond its own type.
 */
namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public class XpertisCorrectionInvoiceEntry : XpertisInvoiceEntry
    {
    }
}
