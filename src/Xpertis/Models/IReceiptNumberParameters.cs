/*
 * Exposes a read-only issue date and branch id.
 */
using System;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public interface IReceiptNumberParameters
    {
        DateTime IssueDate { get; }
        int BranchId { get; }
    }
}
