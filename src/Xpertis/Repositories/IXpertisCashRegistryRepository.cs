/*
 * Reads the cash registry reports for a date, then the entries of a single report by its registry
 * id.
 */
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories
{
    public interface IXpertisCashRegistryRepository
    {
        XpertisCashRegistryReport[] QueryCashRegistryReports(System.DateTime dateTime);
        XpertisCashRegistryReportEntry[] QueryCashRegistryReportEntries(int cashRegistryId);
    }
}
