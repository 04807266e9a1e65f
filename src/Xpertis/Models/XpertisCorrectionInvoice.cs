/*
 * Invoice that corrects another one, carrying the corrected invoice's number for the correction
 * line.
 */
namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public class XpertisCorrectionInvoice : XpertisInvoice
    {
        public string CorrectedInvoiceNumber { get; set; }
    }
}
