/*
 * Holds an order's export data: dates, invoice number, net and VAT amounts and the buyer.
 */
using System;
using DalraRo.Integrations.Jpk.Definitions.Dto;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Order
{
    public class ZamowienieJpk
    {
        public ZamowienieJpk()
        {
            // The buyer starts as an empty DanePodmiotuDto, so a new instance has no null Nabywca.
            Nabywca = new DanePodmiotuDto();
        }

        public DateTime DataWystawienia { get; set; }
        public DateTime DataFaktury { get; set; }
        public string NumerFaktury { get; set; }
        public decimal Netto { get; set; }
        public decimal Vat { get; set; }
        public DanePodmiotuDto Nabywca { get; set; }
    }
}
