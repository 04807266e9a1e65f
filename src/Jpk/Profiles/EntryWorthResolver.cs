/*
 * Builds an invoice row's worth from its unit price and quantity, using a gross-based or net-based
 * calculator chosen from the row's sposob_przeliczania. For a correcting row, a second EntryWorth
 * is nested from the corrected row's net price, skonto and quantity. That nested worth uses the
 * same calculator and the current row's procent_vat, because the corrected row's VAT percent is
 * not read.
 */
using System.Linq;
using AutoMapper;
using SelroTro.Ogolne.Pozycje;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Profiles
{
	public class EntryWorthResolver : IValueResolver<FakturaWierszDto, FakturaWierszJpk, EntryWorth>
	{
		public EntryWorth Resolve(FakturaWierszDto src, FakturaWierszJpk destination, EntryWorth destMember, ResolutionContext context)
		{
			ICalculateEntryWorth entryWorthCalculationMethod = PickEntryWorthCalculationMethod(src);
			var entryWorth = new EntryWorth(new EntryUnitPrice(src.cena_netto, src.procent_vat, src.skonto),
				src.ilosc, entryWorthCalculationMethod);

			if (src.pozycja_korygowana_id.HasValue)
			{
				entryWorth.CorrectedEntry = new EntryWorth(new EntryUnitPrice(src.wiersz_korygowany_cena_netto, src.procent_vat, src.wiersz_korygowany_skonto), src.wiersz_korygowany_ilosc, entryWorthCalculationMethod);
			}

			return entryWorth;
		}

		private ICalculateEntryWorth PickEntryWorthCalculationMethod(FakturaWierszDto src) => CzyPrzeliczanieOdBrutto(src.sposob_przeliczania) ? (ICalculateEntryWorth)new EntryWorthFromGrossPriceCalculator() : new EntryWorthFromNetPriceCalculator();

		/// <summary>
		/// Selects gross only when the text is non-empty and its first character is uppercase 'G'.
		/// Null, empty, lowercase 'g' or any other first letter select the net calculator.
		/// </summary>
		private bool CzyPrzeliczanieOdBrutto(string sposobPrzeliczania) => !string.IsNullOrEmpty(sposobPrzeliczania) && sposobPrzeliczania.First() == 'G';
	}
}
