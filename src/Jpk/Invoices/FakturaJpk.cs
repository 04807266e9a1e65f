/*
 * Holds one invoice's data for the JPK_FA export and derives its tax totals from its rows. The
 * constructor passes every row's EntryWorth to the injected calculator once for each of the rates
 * 23, 22, 8, 7 and 5, and stores the five results. Computed properties then merge 23 with 22 into
 * the basic bucket and 8 with 7 into the first reduced bucket, and keep 5 as the second reduced
 * bucket. Zero-rate and exempt sums are read from row flags on every access. A non-empty corrected
 * invoice number marks the invoice as a correction.
 */
namespace DalraRo.Integracje.Exports.Accounting.Jpk.Invoices
{
    using System;
    using System.Linq;

    using DalraRo.Integrations.Jpk.Definitions.Dto;

    using SelroTro.Ogolne;
    using SelroTro.Ogolne.Extensions;
    using SelroTro.Ogolne.Pozycje;
    using SelroTro.Ogolne.Utilities;

    public class FakturaJpk
    {
        public FakturaJpk(FakturaWierszJpk[] wiersze, ICalculateTotalWorth totalWorthFromGrossWorthCalculator)
        {
            Wiersze = wiersze;
            // Starts with an empty buyer so callers reading Nabywca.NIP do not hit null unless a
            // null is assigned later.
            Nabywca = new DanePodmiotuDto();

            // Wiersze is dereferenced here, so a null row array throws; the array is built once so
            // all five calls see the same worths.
            var allRowsEntryWorths = Wiersze.Select(x => x.EntryWorth).ToArray();
            // These five totals are fixed at construction, so later edits to row worths are not
            // reflected in them, unlike the zero-rate and exempt sums below.
            StawkaPodstawowaWartosc = totalWorthFromGrossWorthCalculator.Calculate(23m, allRowsEntryWorths);
            StawkaPodstawowa2Wartosc = totalWorthFromGrossWorthCalculator.Calculate(22m, allRowsEntryWorths);
            StawkaObnizonaPierwszaWartosc = totalWorthFromGrossWorthCalculator.Calculate(8m, allRowsEntryWorths);
            StawkaObnizonaPierwsza2Wartosc = totalWorthFromGrossWorthCalculator.Calculate(7m, allRowsEntryWorths);
            StawkaObnizonaDrugaWartosc = totalWorthFromGrossWorthCalculator.Calculate(5m, allRowsEntryWorths);
        }

        public DateTime DataWystawienia { get; set; }

        public string NumerFaktury { get; set; }

        public DanePodmiotuDto Nabywca { get; set; }

        public string KodSprzedazy { get; set; }

        public FakturaWierszJpk[] Wiersze { get; }

        public TotalDocumentWorth StawkaPodstawowaWartosc { get; }

        public TotalDocumentWorth StawkaPodstawowa2Wartosc { get; }

        public TotalDocumentWorth StawkaObnizonaPierwszaWartosc { get; }

        public TotalDocumentWorth StawkaObnizonaPierwsza2Wartosc { get; }

        public TotalDocumentWorth StawkaObnizonaDrugaWartosc { get; }

        /// <summary>
        /// If the calculator returns net 100 for rate 23 and net 50 for rate 22, the basic net sum
        /// is 150.
        /// </summary>
        public decimal StawkaPodstawowaSumaNetto => StawkaPodstawowaWartosc.NetWorth + StawkaPodstawowa2Wartosc.NetWorth;

        public decimal StawkaPodstawowaKwotaPodatku => StawkaPodstawowaWartosc.VatWorth + StawkaPodstawowa2Wartosc.VatWorth;

        public decimal StawkaObnizonaPierwsza_SumaNetto => StawkaObnizonaPierwszaWartosc.NetWorth + StawkaObnizonaPierwsza2Wartosc.NetWorth;

        public decimal StawkaObnizonaPierwsza_KwotaPodatku => StawkaObnizonaPierwszaWartosc.VatWorth + StawkaObnizonaPierwsza2Wartosc.VatWorth;

        public decimal StawkaObnizonaDruga_SumaNetto => StawkaObnizonaDrugaWartosc.NetWorth;

        public decimal StawkaObnizonaDruga_KwotaPodatku => StawkaObnizonaDrugaWartosc.VatWorth;

        /// <summary>
        /// Zero-rate and exempt sums use NetWorthAfterCorrection, not NetWorth, and depend on each
        /// row's IsStawkaZero and IsSprzedazZwolniona.
        /// </summary>
        public decimal StawkaZero_SumaNetto => Wiersze.Where(p => p.IsStawkaZero).Sum(p => p.EntryWorth.NetWorthAfterCorrection);

        public decimal SprzedazZwolniona_Suma => Wiersze.Where(p => p.IsSprzedazZwolniona).Sum(p => p.EntryWorth.NetWorthAfterCorrection);

        /// <summary>
        /// Net plus VAT of the three rate buckets, plus the zero-rate and exempt nets; for example
        /// 150 net and 34 VAT with nothing else gives 184.
        /// </summary>
        public decimal KwotaNaleznosciOgolem => StawkaPodstawowaSumaNetto + StawkaPodstawowaKwotaPodatku + StawkaObnizonaPierwsza_SumaNetto + StawkaObnizonaPierwsza_KwotaPodatku
                                                  + StawkaObnizonaDruga_SumaNetto + StawkaObnizonaDruga_KwotaPodatku + StawkaZero_SumaNetto + SprzedazZwolniona_Suma;

        public bool MetodaKasowa { get; set; }

        public bool Samofakturowanie { get; set; }

        public bool OdwrotneObciazenie { get; set; }

        public bool ZwolnienieOdPodatku { get; set; }

        public string ZwolnienieOdPodatku_Ustawa { get; set; }

        public string ZwolnienieOdPodatku_Dyrektywa { get; set; }

        public string ZwolnienieOdPodatku_InnaPodstawa { get; set; }

        public bool WewnatrzwspolnotowaTransakcjaTrojstronna { get; set; }

        public bool UslugiTurystyki { get; set; }

        public bool TowaryUzywaneSztukaAntyki { get; set; }

        public string TowaryUzywaneSztukaAntyki_ProceduraMarzy { get; set; }

        /// <summary>
        /// Any non-empty corrected invoice number makes the invoice a correction, which also
        /// switches RodzajFaktury.
        /// </summary>
        public bool IsZwyklaFaktura => string.IsNullOrEmpty(NrFaKorygowanej);

        /// <summary>
        /// The handler parses this text by name into its invoice-kind enum, so it must match an
        /// enum member.
        /// </summary>
        public string RodzajFaktury => IsZwyklaFaktura ? "VAT" : "KOREKTA";

        public string PrzyczynaKorekty { get; set; }

        public string NrFaKorygowanej { get; set; }

        public string DataWystawieniaFaKorygowanej { get; set; }

        public decimal ZALZaplata { get; set; }

        public decimal ZALPodatek { get; set; }

        public string TytulKorekty { get; set; }
    }
}
