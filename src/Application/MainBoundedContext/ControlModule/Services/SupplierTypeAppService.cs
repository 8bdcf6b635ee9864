/*
 * Adds, updates, lists, pages and fetches supplier types, each inside a DbContextScope opened from
 * the injected factory. Adds and updates validate the DTO first, throwing
 * InvalidOperationException with every error message joined by newlines. They then build an entity
 * through SupplierTypeFactory from the description and two chart of account Ids. Reads ask the
 * repository for DTOs directly, and the paged finders differ only in the specification they pass.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplierTypeAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Application service for supplier types, the kind every supplier is added on. Its members
    /// are synchronous, as the contract declares them.
    /// </summary>
    public class SupplierTypeAppService : ISupplierTypeAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<SupplierType> _supplierTypeRepository;

        public SupplierTypeAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<SupplierType> supplierTypeRepository)
        {
            // Both dependencies must be non-null; the check fails construction rather than the
            // first call.
            if (dbContextScopeFactory == null) { throw new ArgumentNullException("dbContextScopeFactory"); }
            if (supplierTypeRepository == null) { throw new ArgumentNullException("supplierTypeRepository"); }

            _dbContextScopeFactory = dbContextScopeFactory;
            _supplierTypeRepository = supplierTypeRepository;
        }

        public SupplierTypeDTO AddNewSupplierType(SupplierTypeDTO supplierTypeDTO, ServiceHeader serviceHeader)
        {
            // The DTO must not be null: validation is called on it with no null check first.
            supplierTypeDTO.ValidateAll();

            if (supplierTypeDTO.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, supplierTypeDTO.ErrorMessages));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var entity = SupplierTypeFactory.CreateSupplierType(
                                    supplierTypeDTO.Description,
                                    supplierTypeDTO.ChartOfAccountId,
                                    supplierTypeDTO.GoodsReceivedNotInvoicedChartOfAccountId);

                _supplierTypeRepository.Add(entity, serviceHeader);

                // Returns the projected DTO when the save reports more than 0 changes, and null
                // otherwise.
                return dbContextScope.SaveChanges(serviceHeader) > 0 ? entity.ProjectedAs<SupplierTypeDTO>() : null;
            }
        }

        public bool UpdateSupplierType(SupplierTypeDTO supplierTypeDTO, ServiceHeader serviceHeader)
        {
            // Same precondition as the add: a null DTO reaches ValidateAll unchecked.
            supplierTypeDTO.ValidateAll();

            if (supplierTypeDTO.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, supplierTypeDTO.ErrorMessages));
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The Id is used only to find the stored row; it is not passed to the factory.
                var entity = _supplierTypeRepository.Get(supplierTypeDTO.Id, serviceHeader);
                if (entity != null)
                {
                    // Merge copies every field of the new entity onto the stored one, so the
                    // accounts are taken from the DTO along with the description.
                    var entityMod = SupplierTypeFactory.CreateSupplierType(
                                        supplierTypeDTO.Description,
                                        supplierTypeDTO.ChartOfAccountId,
                                        supplierTypeDTO.GoodsReceivedNotInvoicedChartOfAccountId);

                    _supplierTypeRepository.Merge(entity, entityMod, serviceHeader);
                }

                // The save runs whether or not an entity was found, so the result depends only on
                // the save count: an Id with no match stages no merge, and true comes back only if
                // the scope reports more than 0 changes.
                return dbContextScope.SaveChanges(serviceHeader) > 0;
            }
        }

        public List<SupplierTypeDTO> FindSupplierTypes(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Returns the repository's DTO list as it comes, with no mapping of an empty
                // result to null, unlike the insurance company listing.
                return _supplierTypeRepository.GetAll<SupplierTypeDTO>(serviceHeader);
            }
        }

        public PageCollectionInfo<SupplierTypeDTO> FindSupplierTypes(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // DefaultSpec selects the rows; the list "SequentialId" and true are passed with
                // the page bounds, unchanged, to the repository.
                ISpecification<SupplierType> spec = SupplierTypeSpecifications.DefaultSpec();

                var orderByProperties = new List<string> { "SequentialId" };

                return _supplierTypeRepository.AllMatchingPaged<SupplierTypeDTO>(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
            }
        }

        public PageCollectionInfo<SupplierTypeDTO> FindSupplierTypes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Only the specification differs from the unfiltered paged finder: it comes from
                // SupplierTypeFullText(text).
                ISpecification<SupplierType> spec = SupplierTypeSpecifications.SupplierTypeFullText(text);

                var orderByProperties = new List<string> { "SequentialId" };

                return _supplierTypeRepository.AllMatchingPaged<SupplierTypeDTO>(spec, pageIndex, pageSize, orderByProperties, true, serviceHeader);
            }
        }

        public SupplierTypeDTO FindSupplierType(Guid supplierTypeId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // No check for Guid.Empty is made here; what an unknown Id returns is up to the
                // repository.
                return _supplierTypeRepository.Get<SupplierTypeDTO>(supplierTypeId, serviceHeader);
            }
        }
    }
}
