/*
 * AutoMapper value resolver that builds an invoice row's EntryUnitPrice from its net price, VAT
 * percent and skonto, without reading the destination or its existing member value.
 */
using AutoMapper;
using SelroTro.Ogolne.Pozycje;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Profiles
{
	public class EntryUnitPriceResolver : IValueResolver<FakturaWierszDto, FakturaWierszJpk, EntryUnitPrice>
	{

		public EntryUnitPrice Resolve(FakturaWierszDto src, FakturaWierszJpk destination, EntryUnitPrice destMember, ResolutionContext context)
		{
			return new EntryUnitPrice(src.cena_netto, src.procent_vat, src.skonto);
		}
	}
}
