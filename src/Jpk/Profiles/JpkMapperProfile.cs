/*
 * Configures AutoMapper maps for the JPK export: query conversion, invoice headers, orders and
 * invoice lines. The invoice map ignores FakturaJpk's flag and advance-payment members, so when
 * mapping onto an existing invoice they keep the values it already holds. The line map renames the
 * DTO's lowercase fields and computes quantity, worth and unit price through resolver classes.
 */
using SelroTro.Ogolne.Integracje.Accounting.Jpk;
using SelroTro.Ogolne.Pozycje;
using AutoMapper;
using DalraRo.Integracje.Exports.Accounting.Jpk.Invoices;
using DalraRo.Integracje.Exports.Accounting.Jpk.Order;
using DalraRo.Integracje.Exports.Accounting.Jpk.Queries.Queries;
using DalraRo.Integrations.Jpk.Definitions.Dto;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Profiles
{
    public class JpkMapperProfile : Profile
    {
        public JpkMapperProfile()
        {
            // Converts the export query into the invoice query, matching members by name.
            CreateMap<ExportJpkFaQuery, JpkInvoicesQuery>();

            // FakturaJpkFactory maps onto an invoice it has already constructed, so this
            // constructor is not used there; ConstructUsing applies only when AutoMapper has to
            // create the destination itself, and it then passes no items and no calculator.
            CreateMap<FakturaDto, FakturaJpk>()
                .ForMember(x => x.MetodaKasowa, cfg => cfg.Ignore())
                .ForMember(x => x.Samofakturowanie, cfg => cfg.Ignore())
                .ForMember(x => x.OdwrotneObciazenie, cfg => cfg.Ignore())
                .ForMember(x => x.ZwolnienieOdPodatku, cfg => cfg.Ignore())
                .ForMember(x => x.ZwolnienieOdPodatku_Ustawa, cfg => cfg.Ignore())
                .ForMember(x => x.ZwolnienieOdPodatku_Dyrektywa, cfg => cfg.Ignore())
                .ForMember(x => x.ZwolnienieOdPodatku_InnaPodstawa, cfg => cfg.Ignore())
                .ForMember(x => x.WewnatrzwspolnotowaTransakcjaTrojstronna, cfg => cfg.Ignore())
                .ForMember(x => x.UslugiTurystyki, cfg => cfg.Ignore())
                .ForMember(x => x.TowaryUzywaneSztukaAntyki, cfg => cfg.Ignore())
                .ForMember(x => x.TowaryUzywaneSztukaAntyki_ProceduraMarzy, cfg => cfg.Ignore())
                .ForMember(x => x.ZALZaplata, cfg => cfg.Ignore())
                .ForMember(x => x.ZALPodatek, cfg => cfg.Ignore())
                .ForMember(x => x.KodSprzedazy, c => c.MapFrom(src => src.KodSprzedazy))
                .ConstructUsing(x => new FakturaJpk(null, null));
            
            // Orders match by name; the buyer is taken over as it stands.
            CreateMap<ZamowienieDto, ZamowienieJpk>();

            // KwotaRabatu is always zero whatever the source line holds; Quantity, EntryWorth and
            // EntryUnitPrice come from resolver classes rather than direct member copies.
            CreateMap<FakturaWierszDto, FakturaWierszJpk>()
                .ForMember(dest => dest.Miara, c => c.MapFrom(src => src.miara))
                .ForMember(dest => dest.NazwaTowaru, c => c.MapFrom(src => src.nazwa_towaru))
                .ForMember(dest => dest.IdFaktury, c => c.MapFrom(src => src.faktura_id))
                .ForMember(dest => dest.NumerFaktury, c => c.MapFrom(src => src.numer_faktury))
                .ForMember(dest => dest.StawkaPodatku, c => c.MapFrom(src => src.stawka_podatku))
                .ForMember(dest => dest.KwotaRabatu, c => c.MapFrom(src => 0))
                .ForMember(dest => dest.Quantity, c => c.MapFrom<EntryQuantityResolver>())
                .ForMember(dest => dest.EntryWorth, c => c.MapFrom<EntryWorthResolver>())
                .ForMember(dest => dest.EntryUnitPrice, c => c.MapFrom<EntryUnitPriceResolver>())
                .ForMember(dest => dest.KodGTU, c => c.MapFrom(src => src.kod_gtu));
        }
    }
}
