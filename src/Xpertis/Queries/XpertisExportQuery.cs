/*
 * Carries the day to export and the type flags selecting which exporters run.
 */
using System;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Queries
{
    public class XpertisExportQuery
    {
        public DateTime Date { get; set; }

        public XpertisExportType Type { get; set; }
    }
}
