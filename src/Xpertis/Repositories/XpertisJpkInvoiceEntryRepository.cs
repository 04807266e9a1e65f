/*
 * Collects every JPK invoice line for a single day and turns each one into an Xpertis entry. It
 * first asks the JPK invoice repository which currencies are active that day. It then runs one JPK
 * invoices query per currency, with the day as both start and end, and flattens each invoice's
 * lines into one list. Each line is finally projected into an entry carrying invoice number, goods
 * name, quantity, worth, unit price and unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Repositories
{
    internal class XpertisJpkInvoiceEntryRepository : IXpertisJpkInvoiceEntryRepository
    {
        private readonly IJpkInvoiceRepository _jpkInvoiceRepository;
        private readonly IJpkInvoiceQueryHandler _jpkInvoiceQueryHandler;

        public XpertisJpkInvoiceEntryRepository(IJpkInvoiceQueryHandler jpkInvoiceQueryHandler,
            IJpkInvoiceRepository jpkInvoiceRepository)
        {
            _jpkInvoiceQueryHandler = jpkInvoiceQueryHandler;
            _jpkInvoiceRepository = jpkInvoiceRepository;
        }

        public XpertisJpkInvoiceEntry[] QueryJpkInvoiceEntries(DateTime date)
        {
            // The time of day is dropped and both bounds get the same value, so the range covers
            // the one calendar day of the given date.
            var dateFrom = date.Date;
            var dateTo = date.Date;
            var invoiceEntries = new List<FakturaWierszJpk>();
            var currencyIds = _jpkInvoiceRepository.QueryActiveCurrencyIds(dateFrom, dateTo);
            // If no currency is active that day, the loop does nothing and an empty array is
            // returned.
            foreach (var currencyId in currencyIds)
            {
                var invoices = _jpkInvoiceQueryHandler.Handle(new JpkInvoicesQuery
                    {
                        DateFrom = dateFrom,
                        DateTo = dateTo,
                        CurrencyId = currencyId
                    }
                );
                // Lines are appended grouped by currency, in the order the currency ids came back,
                // and by invoice within each currency.
                invoiceEntries.AddRange(invoices.SelectMany(x => x.Wiersze));
            }

            return invoiceEntries
                .Select(x => new XpertisJpkInvoiceEntry(x.NumerFaktury, x.NazwaTowaru, x.Quantity,
                    x.EntryWorth, x.EntryUnitPrice) {Unit = x.Miara})
                .ToArray();
        }
    }
}
