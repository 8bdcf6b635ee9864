/*
 * Insurance companies are created, renamed, fetched singly and listed, plainly or in pages. Each
 * write runs in its own DbContextScope and each read in a read-only one. Writes validate the DTO
 * first and throw InvalidOperationException carrying every error message joined by newlines, then
 * build an entity through InsuranceCompanyFactory from the description alone. Reads hand back DTO
 * projections of the stored entities, or null where nothing is found. The repository is never
 * given the scope, so its work is tied to the scope only by running inside each using block.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Domain.Seedwork;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceCompanyAgg;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO.BancassuranceModule;

namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    /// <summary>
    /// Application service for insurance companies, in the pattern of the insurance type service:
    /// validate, build through the factory, save within a DbContextScope, and project to transfer
    /// objects.
    /// </summary>
    public class InsuranceCompanyAppService : IInsuranceCompanyAppService
    {
        /// <summary>
        /// Opens the write and read-only scopes that bracket every repository call below.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<InsuranceCompany> _insuranceCompanyRepository;

        /// <summary>
        /// Both dependencies are required; a null one fails construction at once rather than at
        /// first use.
        /// </summary>
        public InsuranceCompanyAppService(IDbContextScopeFactory dbContextScopeFactory,
                                          IRepository<InsuranceCompany> insuranceCompanyRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (insuranceCompanyRepository == null)
                throw new ArgumentNullException("insuranceCompanyRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _insuranceCompanyRepository = insuranceCompanyRepository;
        }

        public async Task<InsuranceCompanyDTO> AddInsuranceCompanyAsync(InsuranceCompanyDTO insuranceCompanyDTO,
                                                                        ServiceHeader serviceHeader)
        {
            // A null DTO is not an error here: the caller gets null and nothing is validated or
            // saved.
            if (insuranceCompanyDTO == null)
                return null;

            insuranceCompanyDTO.ValidateAll();

            if (insuranceCompanyDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, insuranceCompanyDTO.ErrorMessages));

            // The scope is disposed when the block ends, after the awaited save, so the entity is
            // projected while the scope is still open.
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Only the description passes to the factory; no other DTO value, such as Id, is
                // read for the new entity.
                var insuranceCompany = InsuranceCompanyFactory.CreateInsuranceCompany(insuranceCompanyDTO.Description);

                _insuranceCompanyRepository.Add(insuranceCompany, serviceHeader);

                var resultSaving = await dbContextScope.SaveChangesAsync(serviceHeader);

                // Any non-negative save count counts as success, so a save reporting 0 still
                // returns the projected DTO; the supply category, supplier type and inventory adds
                // require more than 0.
                return resultSaving >= 0 ? insuranceCompany.ProjectedAs<InsuranceCompanyDTO>() : null;
            }
        }

        /// <summary>
        /// Returns false for a null DTO or an unknown Id, throws on validation errors, and
        /// otherwise returns whether the save count is non-negative.
        /// </summary>
        public async Task<bool> UpdateInsuranceCompanyAsync(InsuranceCompanyDTO insuranceCompanyDTO,
                                                            ServiceHeader serviceHeader)
        {
            if (insuranceCompanyDTO == null)
                return false;

            insuranceCompanyDTO.ValidateAll();

            if (insuranceCompanyDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, insuranceCompanyDTO.ErrorMessages));

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var found = await _insuranceCompanyRepository.GetAsync(insuranceCompanyDTO.Id, serviceHeader);
                if (found != null)
                {
                    // The replacement is built from the description alone and merged onto the
                    // found entity; the Id is used only to find the stored row.
                    var insuranceCompany = InsuranceCompanyFactory.CreateInsuranceCompany(insuranceCompanyDTO.Description);

                    _insuranceCompanyRepository.Merge(found, insuranceCompany, serviceHeader);

                    var resultSaving = await dbContextScope.SaveChangesAsync(serviceHeader);

                    return resultSaving >= 0;
                }

                // An Id with no stored company skips the save entirely and reports false.
                return false;
            }
        }

        /// <summary>
        /// An empty table yields null rather than an empty list, so callers must check for null;
        /// e.g. no rows gives null, three rows give a list of three DTOs.
        /// </summary>
        public async Task<List<InsuranceCompanyDTO>> FindInsuranceCompaniesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var insuranceCompanies = await _insuranceCompanyRepository.GetAllAsync(serviceHeader);
                return insuranceCompanies != null && insuranceCompanies.Any() ? insuranceCompanies.ProjectedAsCollection<InsuranceCompanyDTO>() : null;
            }
        }

        public async Task<InsuranceCompanyDTO> FindInsuranceCompanyAsync(Guid insuranceCompanyId,
                                                                         ServiceHeader serviceHeader)
        {
            // Guid.Empty returns null before any scope is opened or query run.
            if (insuranceCompanyId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var insuranceCompany = await _insuranceCompanyRepository.GetAsync(insuranceCompanyId, serviceHeader);
                return insuranceCompany != null ? insuranceCompany.ProjectedAs<InsuranceCompanyDTO>() : null;
            }
        }

        /// <summary>
        /// Pages over every company via DefaultSpec, passing the single-entry list "SequentialId"
        /// and true, the same pair the other paged finders in these services pass; pageIndex and
        /// pageSize go to the repository unchanged, so their range rules are the repository's.
        /// </summary>
        public async Task<PageCollectionInfo<InsuranceCompanyDTO>> FindInsuranceCompaniesAsync(int pageIndex,
                                                                                              int pageSize,
                                                                                              ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var navigationProperties = new List<string>
                                                {
                                                    "SequentialId"
                                                };

                return await _insuranceCompanyRepository.AllMatchingPagedAsync<InsuranceCompanyDTO>(InsuranceCompanySpecifications.DefaultSpec(),
                                                                                            pageIndex, pageSize,
                                                                                            navigationProperties,
                                                                                            true,
                                                                                            serviceHeader);
            }
        }

        /// <summary>
        /// Blank or whitespace-only text lists everything; otherwise the companies whose
        /// description holds the text, whatever its case.
        /// </summary>
        public async Task<PageCollectionInfo<InsuranceCompanyDTO>> FindInsuranceCompaniesAsync(string text,
                                                                                              int pageIndex,
                                                                                              int pageSize,
                                                                                              ServiceHeader serviceHeader)
        {
            // Same as the unfiltered paged finder except the specification comes from
            // FullText(text).
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var navigationProperties = new List<string>
                                                {
                                                    "SequentialId"
                                                };

                return await _insuranceCompanyRepository.AllMatchingPagedAsync<InsuranceCompanyDTO>(InsuranceCompanySpecifications.FullText(text),
                                                                                            pageIndex, pageSize,
                                                                                            navigationProperties,
                                                                                            true,
                                                                                            serviceHeader);
            }
        }
    }
}
