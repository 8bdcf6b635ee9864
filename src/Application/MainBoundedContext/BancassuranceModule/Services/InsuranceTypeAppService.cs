/*
 * Handles insurance types in DTO form, with the same pattern as the product service but with a
 * description as the only factory input. Every call opens a scope from the injected factory and
 * goes through the generic repository. Reads use a read-only scope and project entities to
 * InsuranceTypeDTO. Writes validate the DTO, create an entity with InsuranceTypeFactory, set its
 * lock state and commit in a writable scope. The paged overloads choose a specification, request a
 * page with the listed navigation property names and rewrap it as PageCollectionInfo.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Domain.Seedwork.Specification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Domain.Seedwork;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceTypeAgg;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO.BancassuranceModule;

namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    public class InsuranceTypeAppService : IInsuranceTypeAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<InsuranceType> _insuranceTypeRepository;

        /// <summary>
        /// Null dependencies throw ArgumentNullException here, so every method below can use the
        /// fields as they are.
        /// </summary>
        public InsuranceTypeAppService(IDbContextScopeFactory dbContextScopeFactory,
                                       IRepository<InsuranceType> insuranceTypeRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (insuranceTypeRepository == null)
                throw new ArgumentNullException("insuranceTypeRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _insuranceTypeRepository = insuranceTypeRepository;
        }

        public async Task<InsuranceTypeDTO> AddInsuranceTypeAsync(InsuranceTypeDTO insuranceTypeDTO,
                                                                  ServiceHeader serviceHeader)
        {
            // Returns null for a null DTO instead of throwing.
            if (insuranceTypeDTO == null)
                return null;

            //---PROTEGER LA ENTRADA
            insuranceTypeDTO.ValidateAll();

            // All validation messages are joined with newlines into one InvalidOperationException,
            // thrown before any database work.
            if (insuranceTypeDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, insuranceTypeDTO.ErrorMessages));
            //---PROTEGER LA ENTRADA

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Only the description goes to the factory; the DTO's Id is not used when adding.
                var insuranceType = InsuranceTypeFactory.CreateInsuranceType(insuranceTypeDTO.Description);
                // Lock and UnLock are both explicit, so the stored flag always matches the DTO.
                if (insuranceTypeDTO.IsLocked)
                    insuranceType.Lock();
                else
                    insuranceType.UnLock();

                // The entity is only tracked here; SaveChangesAsync in this same scope persists
                // it.
                _insuranceTypeRepository.Add(insuranceType, serviceHeader);

                var resultSaving = await dbContextScope.SaveChangesAsync(serviceHeader);
                // A save result of 0 or more projects the entity back to a DTO; a negative result
                // yields null.
                return resultSaving >= 0 ? insuranceType.ProjectedAs<InsuranceTypeDTO>() : null;
            }
        }
        public async Task<InsuranceTypeDTO> FindInsuranceTypeAsync(Guid insuranceTypeId,
                                                                   ServiceHeader serviceHeader)
        {
            // Guid.Empty skips the lookup and returns null.
            if (insuranceTypeId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var insuranceType = await _insuranceTypeRepository.GetAsync(insuranceTypeId, serviceHeader);
                return insuranceType != null ? insuranceType.ProjectedAs<InsuranceTypeDTO>() : null;
            }
        }
        public async Task<List<InsuranceTypeDTO>> FindInsuranceTypesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var insuranceTypes = await _insuranceTypeRepository.GetAllAsync(serviceHeader);
                // No stored types gives null, not an empty list.
                return insuranceTypes != null && insuranceTypes.Any() ? insuranceTypes.ProjectedAsCollection<InsuranceTypeDTO>() : null;
            }
        }
        public async Task<PageCollectionInfo<InsuranceTypeDTO>> FindInsuranceTypesAsync(int pageIndex,
                                                                                        int pageSize,
                                                                                        ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The default specification applies no text filter.
                var specAll = InsuranceTypeSpecifications.DefaultSpec();
                // Keep this list and the true flag the same as in the text-search overload so the
                // two paged queries behave alike.
                var navigationProperties = new List<string>
                                                {
                                                    "SequentialId"
                                                };
                var pageCollection = await _insuranceTypeRepository.AllMatchingPagedAsync(specAll,
                                                                                pageIndex, pageSize,
                                                                                navigationProperties,
                                                                                true,
                                                                                serviceHeader);

                // The projected page and the repository's ItemsCount go back together; a null page
                // gives null.
                if (pageCollection != null)
                {
                    var itemsDTO = pageCollection.PageCollection.ProjectedAsCollection<InsuranceTypeDTO>();
                    int itemsCount = pageCollection.ItemsCount;

                    return new PageCollectionInfo<InsuranceTypeDTO>
                    {
                        PageCollection = itemsDTO,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }
        public async Task<PageCollectionInfo<InsuranceTypeDTO>> FindInsuranceTypesAsync(string text,
                                                                                        int pageIndex,
                                                                                        int pageSize,
                                                                                        ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Blank or null text uses the default specification; any other text uses the
                // full-text specification.
                var specification = string.IsNullOrWhiteSpace(text) ? InsuranceTypeSpecifications.DefaultSpec()
                                                                  : InsuranceTypeSpecifications.FullText(text);

                var navigationProperties = new List<string>
                                                {
                                                    "SequentialId"
                                                };
                var pageCollection = await _insuranceTypeRepository.AllMatchingPagedAsync(specification,
                                                                                pageIndex, pageSize,
                                                                                navigationProperties,
                                                                                true,
                                                                                serviceHeader);

                if (pageCollection != null)
                {
                    var itemsDTO = pageCollection.PageCollection.ProjectedAsCollection<InsuranceTypeDTO>();
                    int itemsCount = pageCollection.ItemsCount;

                    return new PageCollectionInfo<InsuranceTypeDTO>
                    {
                        PageCollection = itemsDTO,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }
        public async Task<bool> UpdateInsuranceTypeAsync(InsuranceTypeDTO insuranceTypeDTO,
                                                         ServiceHeader serviceHeader)
        {
            if (insuranceTypeDTO == null)
                return false;

            //---PROTEGER LA ENTRADA
            insuranceTypeDTO.ValidateAll();

            if (insuranceTypeDTO.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, insuranceTypeDTO.ErrorMessages));
            //---PROTEGER LA ENTRADA

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Looked up inside the writable scope so the following merge and save use the same
                // context.
                var found = await _insuranceTypeRepository.GetAsync(insuranceTypeDTO.Id, serviceHeader);
                if (found != null)
                {
                    // The replacement values come from a new factory-built entity, which Merge
                    // combines with the loaded one.
                    var insuranceType = InsuranceTypeFactory.CreateInsuranceType(insuranceTypeDTO.Description);
                    if (insuranceTypeDTO.IsLocked)
                        insuranceType.Lock();
                    else
                        insuranceType.UnLock();

                    _insuranceTypeRepository.Merge(found, insuranceType, serviceHeader);

                    var resultSaving = await dbContextScope.SaveChangesAsync(serviceHeader);
                    // Any non-negative save result reports success.
                    return resultSaving >= 0;
                }

                // No stored type for the DTO's Id gives false, and nothing is saved.
                return false;
            }
        }
    }
}
