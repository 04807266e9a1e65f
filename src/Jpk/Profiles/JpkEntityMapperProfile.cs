/*
 * AutoMapper profile that maps a head-office address DTO to the XML Polish address type. It always
 * sets the country code to PL and sets NrLokaluSpecified only when NrLokalu is non-empty.
 */
using AutoMapper;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integrations.Jpk.Definitions.Xml;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Profiles
{
	public class JpkEntityMapperProfile : Profile
	{
		public JpkEntityMapperProfile()
		{
			CreateMap<AdresCentraliDto, TAdresPolski>()
				.ForMember(dest => dest.KodKraju, cfg => cfg.MapFrom(src => TKodKraju.PL))
				.ForMember(dest => dest.NrLokaluSpecified, cfg => cfg.MapFrom(src => !string.IsNullOrEmpty(src.NrLokalu)));
		}
	}
}
