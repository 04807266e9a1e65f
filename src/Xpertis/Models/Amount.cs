/*
 * Money values in two styles. Amount stores net and VAT rate and derives VAT and gross.
 * AmountFromGross stores gross and derives net, with VAT as the remainder so the parts always sum
 * to gross. The default-currency subclasses add an exchange rate and convert to two decimals,
 * rounded half away from zero.
 */
using System;
using Math = System.Math;
using SelroTro.Ogolne.Pozycje;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Models
{
    public class Amount : IAmount
    {
        public decimal NetWorth { get; set; }
        public decimal PercentVat { get; set; }

        public decimal GrossWorth => NetWorth + VatWorth;

        public decimal VatWorth => EntryCalculatorHelpers.CalculateVatWorthFromNetWorth(NetWorth, PercentVat);

        public string CurrencySymbol { get; set; }

        /// <summary>
        /// Only the stored net is negated; VAT and gross are recomputed from it on the next read.
        /// </summary>
        public void Invert()
        {
            NetWorth = -NetWorth;
        }
    }

    public class AmountDefaultCurrency : Amount, IAmountDefaultCurrency
    {
        public decimal ExchangeRate { get; set; }

        public decimal DefaultCurrencyNetWorth => Math.Round(this.NetWorth * this.ExchangeRate, 2, MidpointRounding.AwayFromZero);

        public decimal DefaultCurrencyVatWorth => Math.Round(this.VatWorth * this.ExchangeRate, 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Net and VAT are rounded separately before adding: net 100.00, VAT 23.00 and rate 4.1234
        /// give 412.34 + 94.84 = 507.18.
        /// </summary>
        public decimal DefaultCurrencyGrossWorth => this.DefaultCurrencyNetWorth + this.DefaultCurrencyVatWorth;
    }

    public class AmountFromGross : IAmount
    {
        public decimal NetWorth => EntryCalculatorHelpers.CalculateNetWorthFromGrossWorth(this.GrossWorth, this.PercentVat);

        public decimal PercentVat { get; set; }

        public decimal GrossWorth { get; set; }

        public decimal VatWorth => this.GrossWorth - this.NetWorth;

        public string CurrencySymbol { get; set; }

        public void Invert()
        {
            this.GrossWorth = -this.GrossWorth;
        }
    }

    public class AmountFromGrossDefaultCurrency : AmountFromGross, IAmountDefaultCurrency
    {
        public decimal ExchangeRate { get; set; }

        public decimal DefaultCurrencyNetWorth => Math.Round(this.NetWorth * this.ExchangeRate, 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Gross and net are rounded independently and VAT is their difference, so the converted
        /// parts always add up to the converted gross.
        /// </summary>
        public decimal DefaultCurrencyVatWorth => this.DefaultCurrencyGrossWorth - this.DefaultCurrencyNetWorth;

        public decimal DefaultCurrencyGrossWorth => Math.Round(this.GrossWorth * this.ExchangeRate, 2, MidpointRounding.AwayFromZero);
    }
}
