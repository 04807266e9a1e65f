/*
 * Answers an order query by loading order headers for a date range and currency, then replacing
 * each order's buyer with historical contractor data when the repository returns it. Finally it
 * creates one ZamowienieJpk per order through the factory. No rows are loaded or merged here,
 * unlike the invoice handler.
 */
using System.Collections.Generic;
using System.Linq;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries;
using DalraRo.Integracje.Exports.Accounting.Jpk.Order;
using DalraRo.Integracje.Exports.Accounting.Jpk.Factories;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Handlers
{
	public class JpkOrderQueryHandler : IJpkOrderQueryHandler
	{
		private readonly IJpkOrderRepository _jpkInvoiceRepository;
		private readonly IZamowienieJpkFactory _factory;

		public JpkOrderQueryHandler(IJpkOrderRepository jpkOrderRepository, IZamowienieJpkFactory factory)
		{
			_jpkInvoiceRepository = jpkOrderRepository;
			_factory = factory;
		}

		public ZamowienieJpk[] Handle(JpkOrdersQuery parameters)
		{
			// Headers are not deduplicated, so two orders with the same Id make ToDictionary throw
			// an ArgumentException.
			var orderHeaders = _jpkInvoiceRepository.QueryOrderHeaders(parameters.DateFrom, parameters.DateTo, parameters.CurrencyId).ToDictionary(x => x.Id);
			AssignContractorHistoricalData(orderHeaders.Values);
			return orderHeaders.Values.Select(_factory.Create).ToArray();
		}

		private void AssignContractorHistoricalData(IEnumerable<ZamowienieDto> orders)
		{
			foreach (ZamowienieDto order in orders)
			{
				DanePodmiotuDto contractorHistoricalData = _jpkInvoiceRepository.QueryContractorHistoricalData(order);
				if (contractorHistoricalData != null)
				{
					order.Nabywca = contractorHistoricalData;
				}
			}
		}
	}
}
