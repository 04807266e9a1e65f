/*
 * Reads JPK invoice entry rows for a date in a single call, with no header step.
 */
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories
{
    public interface IXpertisJpkInvoiceEntryRepository
    {
        XpertisJpkInvoiceEntry[] QueryJpkInvoiceEntries(System.DateTime date);
    }
}
