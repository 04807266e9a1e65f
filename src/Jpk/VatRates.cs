/*
 * VAT rates as decimal percentages, where 23m means 23 percent, plus a zero rate equal to
 * decimal.Zero.
 */
namespace DalraRo.Integracje.Exports.Accounting.Jpk
{
	public static class VatRates
	{
		public const decimal Percent23 = 23m;
		public const decimal Percent22 = 22m;
		public const decimal Percent8 = 8m;
		public const decimal Percent7 = 7m;
		public const decimal Percent5 = 5m;
		public const decimal Percent4 = 4m;
		public const decimal ZeroRate = decimal.Zero;
	} 
}
