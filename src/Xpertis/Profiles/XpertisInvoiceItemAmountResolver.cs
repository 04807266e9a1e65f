/*
 * Chooses whether each mapped invoice line carries its amount as a gross figure or as a net
 * figure. The AutoMapper resolver reads the line's conversion-method text. If that text starts
 * with 'G', it builds a gross-based amount; otherwise it builds a net-based one, copying the rate,
 * VAT percentage and currency symbol in both cases.
 */
using System.Linq;
using AutoMapper;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis.Dto;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Profiles
{
    public class XpertisInvoiceItemAmountResolver : IValueResolver<XpertisDokumentPozycjaDto, XpertisInvoiceEntry, IAmountDefaultCurrency>
    {
        public IAmountDefaultCurrency Resolve(XpertisDokumentPozycjaDto src, XpertisInvoiceEntry destination, IAmountDefaultCurrency destMember,
            ResolutionContext context)
        {
            if (CzyPrzeliczanieOdBrutto(src.sposob_przeliczania))
            {
                return new AmountFromGrossDefaultCurrency
                {
                    ExchangeRate = src.kurs,
                    GrossWorth = src.wartosc_brutto,
                    PercentVat = src.procent_vat,
                    CurrencySymbol = src.symbol_waluty
                };
            }

            return new AmountDefaultCurrency
            {
                ExchangeRate = src.kurs,
                NetWorth = src.wartosc_netto,
                PercentVat = src.procent_vat,
                CurrencySymbol = src.symbol_waluty
            };
        }

        private bool CzyPrzeliczanieOdBrutto(string sposobPrzeliczania)
        {
            // Null or empty text selects net. Only the first character is checked and the
            // comparison is case-sensitive, so "G" and "Gx" select gross while "g" selects net.
            return !string.IsNullOrEmpty(sposobPrzeliczania) && sposobPrzeliczania.First() == 'G';
        }
    }
}
