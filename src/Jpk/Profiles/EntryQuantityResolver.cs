/*
 * Builds the quantity part of a mapped invoice row from the row's quantity. When the row corrects
 * another row, it also nests the corrected row's quantity as a second EntryQuantity.
 */
using AutoMapper;
using SelroTro.Ogolne.Pozycje;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Profiles
{
	public class EntryQuantityResolver : IValueResolver<FakturaWierszDto, FakturaWierszJpk, EntryQuantity>
	{
		public EntryQuantity Resolve(FakturaWierszDto source, FakturaWierszJpk destination, EntryQuantity destMember, ResolutionContext context)
		{
			var quantity = new EntryQuantity(source.ilosc);
			// Only correcting rows have a pozycja_korygowana_id. For all other rows CorectedEntry
			// is left unset and wiersz_korygowany_ilosc is ignored.
			if (source.pozycja_korygowana_id.HasValue)
			{
				quantity.CorectedEntry = new EntryQuantity(source.wiersz_korygowany_ilosc);
			}

			return quantity;
		}
	}
}
