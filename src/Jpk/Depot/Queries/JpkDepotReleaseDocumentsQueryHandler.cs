/*
 * Loads depot release entry rows for a query, groups them by accounting number and builds one
 * document per group. The grouping key repeats the rule in Entry.AccountingDocumentNumber but
 * applies it to the raw row before mapping. Issue date, sale number and sale date come from the
 * first row of each group, while each row is mapped to an Entry on its own. The main-branch record
 * is read once per call and used only as a contractor fallback.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using SelroTro.Ogolne.Consts;
using DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Models;
using DalraRo.Integrations.Jpk.Definitions.Abstractions;
using DalraRo.Integrations.Jpk.Definitions.Dto;
using DalraRo.Integrations.Jpk.Definitions.Queries;

namespace DalraRo.Integracje.Exports.Accounting.Jpk.Depot.Queries
{
    public class JpkDepotReleaseDocumentsQueryHandler : IJpkDepotReleaseDocumentsQueryHandler
    {
        private readonly IJpkDepotReleaseRepository _depotReleaseRepository;
        private readonly IMainBranchRepository _mainBranchRepository;
        private readonly IMapper _mapper;

        public JpkDepotReleaseDocumentsQueryHandler(
            IJpkDepotReleaseRepository depotReleaseRepository,
            IMainBranchRepository mainBranchRepository,
            IMapper mapper)
        {
            _depotReleaseRepository = depotReleaseRepository;
            _mainBranchRepository = mainBranchRepository;
            _mapper = mapper;
        }

        public DepotReleaseDocument[] Handle(ExportJpkMagQuery query)
        {
            // Read once up front so every group uses the same record.
            var mainBranch = _mainBranchRepository.Query();
            // Rows that share a key merge into one document, whatever their individual dates. The
            // first row is mapped a second time only to get its sale number, which is null unless
            // that row passes the type test.
            return _depotReleaseRepository.QueryDocumentEntries(query)
                .GroupBy(ExtractAccountingNumber)
                .Select(
                    g => new DepotReleaseDocument
                    {
                        AccountingDocumentNumber = g.Key,
                        IssueDate = g.First().ReleaseDate,
                        Contractor = ExtractContractor(g, mainBranch),
                        Entries = g.Select(_mapper.Map<Entry>).ToArray(),
                        SaleDocumentNumber = _mapper.Map<Entry>(g.First()).AccountingSaleDocumentNumber,
                        SaleDocumentDate = g.First().SaleDocumentDate,
                    })
                .ToArray();
        }

        private static string ExtractAccountingNumber(DepotReleaseDocumentEntryDto entry)
        {
            // The row's type code is cast to the enum so the same helper test as Entry decides
            // which number is the key.
            return DepotReleaseDocumentTypeHelper.ShouldUseSaleDocumentNumber((DocumentType)entry.DepotDocumentType)
                ? entry.DocumentNumber
                : entry.SaleDocumentNumber;
        }

        private static string ExtractContractor(
            IEnumerable<DepotReleaseDocumentEntryDto> entries,
            DaneCentraliDto mainBranch)
        {
            // Distinct names are joined with a comma, so rows named A, B, A give "A, B". If every
            // row's name is null, the join gives an empty string and the fallback runs.
            var contractor = string.Join(", ", entries.Select(x => x.Contractor).Distinct());
            if (string.IsNullOrEmpty(contractor))
            {
                var hasMarkedDocument = entries.Any(x => x.SaleDocumentType == 'M' || x.DepotDocumentType == 'Y');

                // If any row has sale type 'M' or depot type 'Y', the main branch's full name is
                // used. Otherwise the literal "DETAL" is returned.
                return hasMarkedDocument ? mainBranch.PelnaNazwa : "DETAL";
            }

            return contractor;
        }
    }
}
