/*
 * Creates a ZamowienieJpk from a ZamowienieDto by building an empty instance and letting
 * AutoMapper copy the DTO's fields onto it with the map configured in JpkMapperProfile.
 */
using AutoMapper;
using DalraRo.Integracje.Exports.Accounting.Jpk.Order;
using DalraRo.Integrations.Jpk.Definitions.Dto;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Factories
{
    public class ZamowienieJpkFactory : IZamowienieJpkFactory
    {
        private readonly IMapper _mapper;

        public ZamowienieJpkFactory(IMapper mapper)
        {
            _mapper = mapper;
        }

        public ZamowienieJpk Create(ZamowienieDto orderDto)
        {
            var order = new ZamowienieJpk();

            _mapper.Map(orderDto, order);

            return order;
        }
    }

}
