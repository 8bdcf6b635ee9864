/*
 * Handles inventory units of measure: it checks incoming DTOs, opens a database context scope for
 * each call, and hands the work to a generic repository to add, update, list, page, search by text
 * and look up by id. Writes project the DTO to a binding model and check it before any scope
 * opens. Reads use read-only scopes and let the repository return DTOs directly. Each method
 * creates and disposes its own scope, so calls share no state beyond the two injected dependencies
 * and need no set order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryUnitOfMeasureAgg;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO;
using System.Linq.Expressions;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.Seedwork.Specification;
using System.ComponentModel.Composition;

namespace Application.MainBoundedContext.ControlModule.Services {
    public class InventoryUnitOfMeasureAppService : IInventoryUnitOfMeasureAppService {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<InventoryUnitOfMeasure> _inventoryUnitOfMeasureRepository;

        /// <summary>
        /// Both dependencies are required; a null argument throws ArgumentNullException carrying
        /// that parameter's name, so the methods below never have to check the fields.
        /// </summary>
        public InventoryUnitOfMeasureAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<InventoryUnitOfMeasure> inventoryUnitOfMeasureRepository) {
            if (dbContextScopeFactory == null) {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (inventoryUnitOfMeasureRepository == null) {
                throw new ArgumentNullException("inventoryUnitOfMeasureRepository");
            }
            this._dbContextScopeFactory = dbContextScopeFactory;
            this._inventoryUnitOfMeasureRepository = inventoryUnitOfMeasureRepository;
        }

        public async Task<InventoryUnitOfMeasureDTO> AddNewInventoryUnitOfMeasureAsync(InventoryUnitOfMeasureDTO inventoryUnitOfMeasureDTO, ServiceHeader serviceHeader) {
            InventoryUnitOfMeasureBindingModel bindingModel = inventoryUnitOfMeasureDTO.ProjectedAs<InventoryUnitOfMeasureBindingModel>();
            // Checking runs on the projected binding model, not on the DTO itself, and happens
            // before a scope is opened.
            bindingModel.ValidateAll();
            if (bindingModel.HasErrors) {
                // All error messages go into one exception, one per line; with two failed rules
                // the message has two lines and nothing is saved.
                throw new InvalidOperationException(String.Join(Environment.NewLine, bindingModel.ErrorMessages));
            }
            using (var dbContextScope = this._dbContextScopeFactory.Create()) {
                // The entity comes from the factory using only the description, the contained
                // quantity and BaseUnits cast to int; any other DTO fields are not passed.
                var item = InventoryUnitOfMeasureFactory.CreateInventoryUnitOfMeasure(inventoryUnitOfMeasureDTO.Description, inventoryUnitOfMeasureDTO.Contains, (int)inventoryUnitOfMeasureDTO.BaseUnits);
                this._inventoryUnitOfMeasureRepository.Add(item, serviceHeader);
                // A save count of zero gives null instead of a DTO, so callers must handle a null
                // result as well as the exception.
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0
                    ? item.ProjectedAs<InventoryUnitOfMeasureDTO>()
                    : null;
            }
        }

        public async Task<bool> UpdateInventoryUnitOfMeasureAsync(InventoryUnitOfMeasureDTO inventoryUnitOfMeasureDTO, ServiceHeader serviceHeader) {
            InventoryUnitOfMeasureBindingModel bindingModel = inventoryUnitOfMeasureDTO.ProjectedAs<InventoryUnitOfMeasureBindingModel>();
            bindingModel.ValidateAll();
            if (bindingModel.HasErrors) {
                throw new InvalidOperationException(String.Join(Environment.NewLine, bindingModel.ErrorMessages));
            }
            using (var dbContextScope = this._dbContextScopeFactory.Create()) {
                var original = await _inventoryUnitOfMeasureRepository.GetAsync(inventoryUnitOfMeasureDTO.Id, serviceHeader);
                if (original != null) {
                    // This factory-built entity only supplies the new values for Merge onto the
                    // stored original; the DTO's Id is used only for the lookup above.
                    var current = InventoryUnitOfMeasureFactory.CreateInventoryUnitOfMeasure(inventoryUnitOfMeasureDTO.Description, inventoryUnitOfMeasureDTO.Contains, (int)inventoryUnitOfMeasureDTO.BaseUnits);
                    this._inventoryUnitOfMeasureRepository.Merge(original, current, serviceHeader);
                }
                // When no entity has the id, no merge is staged, and the method still returns
                // whether the save wrote any rows.
                return (await dbContextScope.SaveChangesAsync(serviceHeader)) > 0;
            }
        }

        public async Task<List<InventoryUnitOfMeasureDTO>> FindInventoryUnitsOfMeasureAsync(ServiceHeader serviceHeader) {
            // The await sits inside the using block, so the read-only scope stays open until the
            // query finishes.
            using (this._dbContextScopeFactory.CreateReadOnly()) {
                return await this._inventoryUnitOfMeasureRepository.GetAllAsync<InventoryUnitOfMeasureDTO>(serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<InventoryUnitOfMeasureDTO>> FindInventoryUnitsOfMeasureAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (this._dbContextScopeFactory.CreateReadOnly()) {
                ISpecification<InventoryUnitOfMeasure> spec = InventoryUnitOfMeasureSpecifications.DefaultSpec();
                // Pages are ordered by SequentialId, which keeps the page contents consistent for
                // a given index and size.
                var sortExpressions = new List<String> { "SequentialId" };

                return await this._inventoryUnitOfMeasureRepository.AllMatchingPagedAsync<InventoryUnitOfMeasureDTO>(spec, pageIndex, pageSize, sortExpressions, true, serviceHeader);
            }
        }

        public async Task<PageCollectionInfo<InventoryUnitOfMeasureDTO>> FindInventoryUnitsOfMeasureAsync(String text, int pageIndex, int pageSize, ServiceHeader serviceHeader) {
            using (this._dbContextScopeFactory.CreateReadOnly()) {
                // Same paging and sort as the overload above; only the specification changes,
                // built from the search text.
                ISpecification<InventoryUnitOfMeasure> spec = InventoryUnitOfMeasureSpecifications.InventoryUnitOfMeasureFullText(text);
                var sortExpressions = new List<String> { "SequentialId" };

                return await this._inventoryUnitOfMeasureRepository.AllMatchingPagedAsync<InventoryUnitOfMeasureDTO>(spec, pageIndex, pageSize, sortExpressions, true, serviceHeader);
            }
        }

        public async Task<InventoryUnitOfMeasureDTO> FindInventoryUnitOfMeasureAsync(Guid inventoryUnitOfMeasureId, ServiceHeader serviceHeader) {
            using (this._dbContextScopeFactory.CreateReadOnly()) {
                return await this._inventoryUnitOfMeasureRepository.GetAsync<InventoryUnitOfMeasureDTO>(inventoryUnitOfMeasureId, serviceHeader);
            }
        }
    }
}
