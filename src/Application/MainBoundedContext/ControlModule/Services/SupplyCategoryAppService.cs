/*
 * Adds, updates, lists, pages and fetches supply categories asynchronously. Each call is awaited
 * inside a DbContextScope opened from the injected factory, so the scope is disposed only after
 * the repository work finishes. Adds and updates validate the DTO first, throwing
 * InvalidOperationException with every error message joined by newlines, and build entities
 * through SupplyCategoryFactory from the description alone. Reads ask the repository for DTOs
 * directly; the two paged finders differ only in the specification.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplyCategoryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Application service for supply categories, the kinds of supply that suppliers are linked
    /// to through ISupplierAppService.UpdateSupplyCategoriesAsync.
    /// </summary>
    public class SupplyCategoryAppService : ISupplyCategoryAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<SupplyCategory> _supplyCategoryRepository;

        public SupplyCategoryAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<SupplyCategory> supplyCategoryRepository)
        {
            // A null dependency throws here, so a service is never built half-wired.
            if (dbContextScopeFactory == null) { throw new ArgumentNullException("dbContextScopeFactory"); }
            if (supplyCategoryRepository == null) { throw new ArgumentNullException("supplyCategoryRepository"); }

            _dbContextScopeFactory = dbContextScopeFactory;
            _supplyCategoryRepository = supplyCategoryRepository;
        }

        public async Task<SupplyCategoryDTO> AddNewSupplyCategoryAsync(SupplyCategoryDTO supplyCategoryDTO, ServiceHeader serviceHeader)
        {
            // The DTO must be non-null, since validation is called on it without a check.
            supplyCategoryDTO.ValidateAll();

            if (supplyCategoryDTO.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, supplyCategoryDTO.ErrorMessages));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var entity = SupplyCategoryFactory.CreateSupplyCategory(supplyCategoryDTO.Description);

                _supplyCategoryRepository.Add(entity, serviceHeader);

                // Awaiting inside the using block keeps the scope open until the save completes.
                var saveChangesResult = await dbContextScope.SaveChangesAsync(serviceHeader);

                // A save count above 0 returns the projected DTO; 0 returns null.
                return saveChangesResult > 0 ? entity.ProjectedAs<SupplyCategoryDTO>() : null;
            }
        }

        public async Task<bool> UpdateSupplyCategoryAsync(SupplyCategoryDTO supplyCategoryDTO, ServiceHeader serviceHeader)
        {
            supplyCategoryDTO.ValidateAll();

            if (supplyCategoryDTO.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, supplyCategoryDTO.ErrorMessages));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The lookup is awaited in the same write scope that later saves the merge.
                var entity = await _supplyCategoryRepository.GetAsync(supplyCategoryDTO.Id, serviceHeader);
                if (entity != null)
                {
                    // The replacement carries only the description; the Id served only to find the
                    // stored row.
                    var entityMod = SupplyCategoryFactory.CreateSupplyCategory(supplyCategoryDTO.Description);

                    _supplyCategoryRepository.Merge(entity, entityMod, serviceHeader);
                }

                // The save runs even when no entity was found, so the result is whatever the save
                // count says: true only above 0.
                return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        public async Task<List<SupplyCategoryDTO>> FindSupplyCategoriesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The list comes back as the repository gives it; an empty one is not turned into
                // null here.
                return await _supplyCategoryRepository.GetAllAsync<SupplyCategoryDTO>(serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<SupplyCategoryDTO>> FindSupplyCategoriesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<SupplyCategory> spec = SupplyCategorySpecifications.DefaultSpec();

                var orderByProperties = new List<string> { "SequentialId" };

                // Rows come from DefaultSpec, with "SequentialId" and true passed alongside the
                // page bounds unchanged.
                return await _supplyCategoryRepository.AllMatchingPagedAsync<SupplyCategoryDTO>(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<SupplyCategoryDTO>> FindSupplyCategoriesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // SupplyCategoryFullText(text) replaces DefaultSpec; everything else matches the
                // unfiltered paged finder.
                ISpecification<SupplyCategory> spec = SupplyCategorySpecifications.SupplyCategoryFullText(text);

                var orderByProperties = new List<string> { "SequentialId" };

                return await _supplyCategoryRepository.AllMatchingPagedAsync<SupplyCategoryDTO>(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
            }
        }

        public async Task<SupplyCategoryDTO> FindSupplyCategoryAsync(Guid supplyCategoryId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Guid.Empty is not screened here, unlike the insurance company lookup; the
                // repository decides what an unknown Id returns.
                return await _supplyCategoryRepository.GetAsync<SupplyCategoryDTO>(supplyCategoryId, serviceHeader);
            }
        }
    }
}
