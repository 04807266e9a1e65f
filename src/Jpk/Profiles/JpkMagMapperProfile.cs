/*
 * Defines AutoMapper maps that turn depot documents and their entries into the header (Wartosc)
 * and row (Wiersz) types of the JPK_MAG XML classes for the PZ, WZ and RW sections. PZ and RW data
 * both come from DepotDocumentDto and DepotDocumentEntryDto, so the destination type the caller
 * asks for decides which section is produced. WZ rows take two steps: a
 * DepotReleaseDocumentEntryDto is first mapped to the Entry model, and that Entry is then mapped
 * to JPKWZWZWiersz. The maps share no state, and every amount is computed per source object inside
 * its MapFrom lambda at the moment Map is called.
 */
namespace DalraRo.Integracje.Exports.Accounting.Jpk.Profiles
{
    using global::AutoMapper;
    using global::DalraRo.Integrations.Jpk.Definitions.Dto;
    using global::DalraRo.Integrations.Jpk.Definitions.Xml.JpkMag;
    using SelroTro.Ogolne.Extensions;
    using SelroTro.Ogolne.Pozycje; // Required for EntryCalculatorHelpers
    using DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Models;

    /// <summary>
    /// Holds no fields, and all behaviour is registered in the constructor, so the maps take effect
    /// only once the profile is added to a MapperConfiguration. Members not named in a ForMember
    /// call are filled by AutoMapper's same-name convention. The DepotReleaseDocumentEntryDto to
    /// Entry map relies on that convention for everything except DepotDocumentType, which is cast
    /// to SelroTro.Ogolne.Consts.DocumentType. Currency handling differs by section: WartoscPZ and
    /// the PZ and WZ unit prices pass through ApplyExchangeRate and RoundAmount, while WartoscWZ,
    /// WartoscRW and CenaJednRW are copied unchanged.
    /// </summary>
    public class JpkMagMapperProfile : Profile
    {
        /// <summary>
        /// The Specified flags follow the XmlSerializer convention of leaving out an optional
        /// element when its flag is false. For PZ, both NumerFaPZ and DataFaPZ depend on
        /// InvoiceNumber, so a null or empty number drops both, and a set InvoiceDate alone is not
        /// written. For WZ the test is SaleDocumentNumber != null, so an empty string still marks
        /// both elements present. Each header's two dates, such as DataPZ and DataOtrzymaniaPZ,
        /// both take IssueDate. PZ and WZ row values come from CalculateNetWorth with the raw
        /// price, quantity and rate. RW rows use price times quantity, for example 2.5 × 3 = 7.5,
        /// passed to RoundAmount with no rate.
        /// </summary>
        public JpkMagMapperProfile()
        {
            // Map DepotDocumentDto to JPKPZPZWartosc
            this.CreateMap<DepotDocumentDto, JPKPZPZWartosc>()
                .ForMember(dest => dest.NumerPZ, cfg => cfg.MapFrom(src => src.Number))
                .ForMember(dest => dest.DataPZ, cfg => cfg.MapFrom(src => src.IssueDate))
                .ForMember(
                    dest => dest.WartoscPZ,
                    cfg =>
                        cfg.MapFrom(
                            src =>
                                src.NetWorth
                                    .ApplyExchangeRate(src.ExchangeRate)
                                    .RoundAmount()
                        )
                )
                .ForMember(dest => dest.DataOtrzymaniaPZ, cfg => cfg.MapFrom(src => src.IssueDate))
                .ForMember(dest => dest.Dostawca, cfg => cfg.MapFrom(src => src.Contractor))
                .ForMember(dest => dest.NumerFaPZ, cfg => cfg.MapFrom(src => src.InvoiceNumber))
                .ForMember(dest => dest.DataFaPZ, cfg => cfg.MapFrom(src => src.InvoiceDate))
                .ForMember(dest => dest.NumerFaPZSpecified, cfg => cfg.MapFrom(src => !string.IsNullOrEmpty(src.InvoiceNumber)))
                .ForMember(dest => dest.DataFaPZSpecified, cfg => cfg.MapFrom(src => !string.IsNullOrEmpty(src.InvoiceNumber)));

            // Map DepotDocumentEntryDto to JPKPZPZWiersz
            this.CreateMap<DepotDocumentEntryDto, JPKPZPZWiersz>()
                .ForMember(dest => dest.Numer2PZ, cfg => cfg.MapFrom(src => src.DocumentNumber))
                .ForMember(dest => dest.NazwaTowaruPZ, cfg => cfg.MapFrom(src => src.EntryTitle))
                .ForMember(dest => dest.IloscPrzyjetaPZ, cfg => cfg.MapFrom(src => src.Quantity))
                .ForMember(dest => dest.JednostkaMiaryPZ, cfg => cfg.MapFrom(src => src.Unit))
                .ForMember(
                    dest => dest.CenaJednPZ,
                    cfg =>
                        cfg.MapFrom(
                            src =>
                                src.NetUnitPrice
                                    .ApplyExchangeRate(src.ExchangeRate)
                                    .RoundAmount()
                        )
                )
                .ForMember(
                    dest => dest.WartoscPozycjiPZ,
                    cfg =>
                        cfg.MapFrom(
                            src =>
                                EntryCalculatorHelpers.CalculateNetWorth(
                                    src.NetUnitPrice,
                                    src.Quantity,
                                    src.ExchangeRate
                                )
                        )
                );

            // Map DepotReleaseDocument to JPKWZWZWartosc
            this.CreateMap<DepotReleaseDocument, JPKWZWZWartosc>()
                .ForMember(dest => dest.NumerWZ, cfg => cfg.MapFrom(src => src.AccountingDocumentNumber))
                .ForMember(dest => dest.DataWZ, cfg => cfg.MapFrom(src => src.IssueDate))
                .ForMember(dest => dest.WartoscWZ, cfg => cfg.MapFrom(src => src.NetWorth))
                .ForMember(dest => dest.DataWydaniaWZ, cfg => cfg.MapFrom(src => src.IssueDate))
                .ForMember(dest => dest.OdbiorcaWZ, cfg => cfg.MapFrom(src => src.Contractor))
                .ForMember(dest => dest.NumerFaWZ, cfg => cfg.MapFrom(src => src.SaleDocumentNumber))
                .ForMember(dest => dest.NumerFaWZSpecified, cfg => cfg.MapFrom(src => src.SaleDocumentNumber != null))
                .ForMember(dest => dest.DataFaWZ, cfg => cfg.MapFrom(src => src.SaleDocumentDate))
                .ForMember(dest => dest.DataFaWZSpecified, cfg => cfg.MapFrom(src => src.SaleDocumentNumber != null));

            // Map Entry (model) to JPKWZWZWiersz
            this.CreateMap<Entry, JPKWZWZWiersz>()
                .ForMember(dest => dest.Numer2WZ, cfg => cfg.MapFrom(src => src.AccountingDocumentNumber))
                .ForMember(dest => dest.NazwaTowaruWZ, cfg => cfg.MapFrom(src => src.EntryTitle))
                .ForMember(dest => dest.IloscWydanaWZ, cfg => cfg.MapFrom(src => src.Quantity))
                .ForMember(dest => dest.JednostkaMiaryWZ, cfg => cfg.MapFrom(src => src.Unit))
                .ForMember(
                    dest => dest.CenaJednWZ,
                    cfg =>
                        cfg.MapFrom(
                            src =>
                                src.NetUnitPrice
                                    .ApplyExchangeRate(src.ExchangeRate)
                                    .RoundAmount()
                        )
                )
                .ForMember(
                    dest => dest.WartoscPozycjiWZ,
                    cfg =>
                        cfg.MapFrom(
                            src =>
                                EntryCalculatorHelpers.CalculateNetWorth(
                                    src.NetUnitPrice,
                                    src.Quantity,
                                    src.ExchangeRate
                                )
                        )
                );

            // Map DepotReleaseDocumentEntryDto to Entry (model)
            this.CreateMap<DepotReleaseDocumentEntryDto, Entry>()
                .ForMember(dest => dest.DepotDocumentType, cfg => cfg.MapFrom(src => (SelroTro.Ogolne.Consts.DocumentType)src.DepotDocumentType));
            
            // Map DepotDocumentDto to JPKRWRWWartosc
            this.CreateMap<DepotDocumentDto, JPKRWRWWartosc>()
                .ForMember(dest => dest.NumerRW, cfg => cfg.MapFrom(src => src.Number))
                .ForMember(dest => dest.DataWydaniaRW, cfg => cfg.MapFrom(src => src.IssueDate))
                .ForMember(dest => dest.DataRW, cfg => cfg.MapFrom(src => src.IssueDate))
                .ForMember(dest => dest.WartoscRW, cfg => cfg.MapFrom(src => src.NetWorth));

            // Map DepotDocumentEntryDto to JPKRWRWWiersz
            this.CreateMap<DepotDocumentEntryDto, JPKRWRWWiersz>()
                .ForMember(dest => dest.Numer2RW, cfg => cfg.MapFrom(src => src.DocumentNumber))
                .ForMember(dest => dest.NazwaTowaruRW, cfg => cfg.MapFrom(src => src.EntryTitle))
                .ForMember(dest => dest.CenaJednRW, cfg => cfg.MapFrom(src => src.NetUnitPrice))
                .ForMember(dest => dest.IloscWydanaRW, cfg => cfg.MapFrom(src => src.Quantity))
                .ForMember(dest => dest.JednostkaMiaryRW, cfg => cfg.MapFrom(src => src.Unit))
                .ForMember(
                    dest => dest.WartoscPozycjiRW,
                    cfg =>
                        cfg.MapFrom(
                            src =>
                                (src.NetUnitPrice * src.Quantity)
                                    .RoundAmount()
                        )
                );
        }
    }
}
