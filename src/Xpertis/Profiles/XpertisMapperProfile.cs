/*
 * Registers AutoMapper maps that turn Xpertis DTOs into the export models for invoices, receipts,
 * purchase and correction invoices and cash registry reports. The header DTO feeds each document
 * type and the item DTO feeds each entry type. The purchase and correction maps pull in the
 * invoice map's member settings through IncludeBase, so changes to the base invoice maps carry
 * over to them. Members not configured here fall back to AutoMapper's name-matching convention.
 */
using AutoMapper;
using SelroTro.Ogolne.Integracje.Accounting.Xpertis.Dto;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using SelroTro.Ogolne.Consts;
using SelroTro.Ogolne.Extensions;
using DalraRo.Integracje.Exports.Helpers;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Profiles
{
    /// <summary>
    /// Profil AutoMapper dla DTO Xpertisa
    /// </summary>
    public class XpertisMapperProfile : Profile
    {

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public XpertisMapperProfile()
        {
            // Base map for every invoice-like header. A null contractor code becomes an empty
            // string. The contractor kind is cast straight to ContractorType, so whatever number
            // arrives is kept, even one with no named enum member.
            CreateMap<XpertisDokumentNaglowekDto, XpertisInvoice>()
                .ForMember(dest => dest.Id, c => c.MapFrom(src => src.id))
                .ForMember(dest => dest.Number, c => c.MapFrom(src => src.numer))
                .ForMember(dest => dest.IsCashPayment, c => c.MapFrom(src => src.czy_platnosc_gotowka.ToBool()))
                .ForMember(dest => dest.IsCardPayment, c => c.MapFrom(src => src.czy_platnosc_karta.ToBool()))
                .ForMember(dest => dest.TransactionDate, c => c.MapFrom(src => src.data_transakcji))
                .ForMember(dest => dest.IssueDate, c => c.MapFrom(src => src.data_wystawienia))
                .ForMember(dest => dest.ContractorFiks, c => c.MapFrom(src => src.kontrahent_fiks ?? string.Empty))
                .ForMember(dest => dest.BranchId, c => c.MapFrom(src => src.filia_id))
                .ForMember(dest => dest.ExchangeRate, c => c.MapFrom(src => src.kurs))
                .ForMember(dest => dest.ContractorType, c => c.MapFrom(src => (ContractorType)src.kontrahent_rodzaj))
                .ForMember(dest => dest.CurrencySymbol, c => c.MapFrom(src => src.symbol_waluty))
                .ForMember(dest => dest.PaymentTerm, c => c.MapFrom(src => src.termin_platnosci))
                .ForMember(dest => dest.NetWorth, c => c.MapFrom(src => src.wartosc_netto))
                .ForMember(dest => dest.VatWorth, c => c.MapFrom(src => src.wartosc_vat));

            // Base map for invoice entries, reused by the purchase and correction entry maps.
            // Worth is not copied from a single field: AutoMapper hands the whole source DTO to
            // XpertisInvoiceItemAmountResolver, which builds the value.
            CreateMap<XpertisDokumentPozycjaDto, XpertisInvoiceEntry>()
                .ForMember(dest => dest.BranchId, c => c.MapFrom(src => src.filia_id))
                .ForMember(dest => dest.InvoiceNumber, c => c.MapFrom(src => src.numer_faktury))
                .ForMember(dest => dest.Worth, c => c.MapFrom<XpertisInvoiceItemAmountResolver>());

            // Receipts take their header fields straight from the DTO. Only the date, the card
            // flag, net and VAT totals and the branch are configured here.
            CreateMap<XpertisDokumentNaglowekDto, XpertisReceipt>()
                .ForMember(dest => dest.IssueDate, c => c.MapFrom(src => src.data_wystawienia))
                .ForMember(dest => dest.IsCardPayment, c => c.MapFrom(src => src.czy_platnosc_karta.ToBool()))
                .ForMember(dest => dest.NetWorth, c => c.MapFrom(src => src.wartosc_netto))
                .ForMember(dest => dest.VatWorth, c => c.MapFrom(src => src.wartosc_vat))
                .ForMember(dest => dest.BranchId, c => c.MapFrom(src => src.filia_id));

            // Unlike invoice entries, a receipt entry's Worth is built inline. Each mapped item
            // gets a new AmountFromGross made from its gross value, VAT percent and currency
            // symbol.
            CreateMap<XpertisDokumentPozycjaDto, XpertisReceiptEntry>()
                .ForMember(dest => dest.IssueDate, c => c.MapFrom(src => src.data_wystawienia))
                .ForMember(dest => dest.IsCardPayment, c => c.MapFrom(src => src.czy_platnosc_karta.ToBool()))
                .ForMember(dest => dest.BranchId, c => c.MapFrom(src => src.filia_id))
                .ForMember(dest => dest.Worth, c => c.MapFrom(src =>
                new AmountFromGross()
                {
                    GrossWorth = src.wartosc_brutto,
                    PercentVat = src.procent_vat,
                    CurrencySymbol = src.symbol_waluty
                }));

            // Adds the supplier's own invoice number on top of the invoice header settings. A null
            // number becomes an empty string.
            CreateMap<XpertisDokumentNaglowekDto, XpertisPurchaseInvoice>()
                .IncludeBase<XpertisDokumentNaglowekDto, XpertisInvoice>()
                .ForMember(dest => dest.PurchaseInvoiceNumber, c => c.MapFrom(src => src.nr_fakt_dostawcy ?? string.Empty));

            // Entry counterpart of the purchase header map. Through IncludeBase it also keeps the
            // resolver-based Worth from the invoice entry map.
            CreateMap<XpertisDokumentPozycjaDto, XpertisPurchaseInvoiceEntry>()
                .IncludeBase<XpertisDokumentPozycjaDto, XpertisInvoiceEntry>()
                .ForMember(dest => dest.PurchaseInvoiceNumber, c => c.MapFrom(src => src.nr_fakt_dostawcy ?? string.Empty));


            // Adds the number of the document being corrected. Unlike the supplier number above,
            // it is not coalesced, so a null source stays null.
            CreateMap<XpertisDokumentNaglowekDto, XpertisCorrectionInvoice>()
                .IncludeBase<XpertisDokumentNaglowekDto, XpertisInvoice>()
                .ForMember(dest => dest.CorrectedInvoiceNumber, c => c.MapFrom(src => src.numer_dokumentu_korygowanego));

            // Configures no extra members, but registering the map is still needed. Without it,
            // AutoMapper throws when asked to map to XpertisCorrectionInvoiceEntry.
            CreateMap<XpertisDokumentPozycjaDto, XpertisCorrectionInvoiceEntry>()
                .IncludeBase<XpertisDokumentPozycjaDto, XpertisInvoiceEntry>();

            // Collective corrections also carry the discount flag and the net and VAT totals in
            // the default currency, on top of the invoice header fields.
            CreateMap<XpertisDokumentNaglowekDto, XpertisCollectiveCorrectionInvoice>()
                .IncludeBase<XpertisDokumentNaglowekDto, XpertisInvoice>()
                .ForMember(dest => dest.CorrectedInvoiceNumber, c => c.MapFrom(src => src.numer_dokumentu_korygowanego))
                .ForMember(dest => dest.Skonto, c => c.MapFrom(src => src.czy_skonto.ToBool()))
                .ForMember(dest => dest.DefaultCurrencyNetWorth, c => c.MapFrom(src => src.wartosc_netto_waluta_domyslna))
                .ForMember(dest => dest.DefaultCurrencyVatWorth, c => c.MapFrom(src => src.wartosc_vat_waluta_domyslna));

            // Cash registry report headers map field by field, with no conversions.
            CreateMap<XpertisRaportKasowyDto, XpertisCashRegistryReport>()
                .ForMember(dest => dest.Id, c => c.MapFrom(src => src.id))
                .ForMember(dest => dest.CashRegistryReportNumber, c => c.MapFrom(src => src.numer_raportu_kasowego))
                .ForMember(dest => dest.OpeningDate, c => c.MapFrom(src => src.data_otwarcia))
                .ForMember(dest => dest.ClosingDate, c => c.MapFrom(src => src.data_zamkniecia))
                .ForMember(dest => dest.CashRegistryId, c => c.MapFrom(src => src.kasa_id));

            // Each cash document becomes one report entry, linked to its report by report number
            // and register id. The contractor code is not coalesced here, unlike in the invoice
            // header map.
            CreateMap<XpertisDokumentKasowyDto, XpertisCashRegistryReportEntry>()
                .ForMember(dest => dest.CashRegistryReportNumber,
                    c => c.MapFrom(src => src.numer_raportu_kasowego))
                .ForMember(dest => dest.CashRegistryDocumentNumber,
                    c => c.MapFrom(src => src.numer_dokumentu_kasowego))
                .ForMember(dest => dest.SalesDocumentNumber,
                    c => c.MapFrom(src => src.numer_dokumentu_sprzedazy))
                .ForMember(dest => dest.SalesDocumentIssueDate,
                    c => c.MapFrom(src => src.data_wystawienia_dok_sprzedazy))
                .ForMember(dest => dest.CashRegistryId,
                    c => c.MapFrom(src => src.kasa_id))
                .ForMember(dest => dest.ContractorFiks,
                    c => c.MapFrom(src => src.kontrahent_fiks))
                .ForMember(dest => dest.Description,
                    c => c.MapFrom(src => src.opis))
                .ForMember(dest => dest.Worth,
                    c => c.MapFrom(src => src.wartosc))
                .ForMember(dest => dest.BranchId,
                    c => c.MapFrom(src => src.filia_id));
        }
    }
}
