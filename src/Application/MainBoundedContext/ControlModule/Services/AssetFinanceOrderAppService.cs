/*
 * Creates and reads asset finance orders and their entries, opening a database context scope for
 * each unit of work. Creation runs in three steps. The order and its entries are added and saved
 * in one write scope. The saved order is then read back as a DTO in a read-only scope. Finally a
 * document reference number is generated on that DTO and written to the stored order in a second
 * write scope. Each lookup opens a read-only scope, projects the loaded entities to DTOs and
 * returns null when nothing is found.
 */
using Application.MainBoundedContext.ControlModule.Extensions;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetFinanceOrderAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetFinanceOrderEntryAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Provides an implementation of <see cref="IAssetFinanceOrderAppService"/> to expose AssetFinanceOrder related operations.
    /// </summary>
    public class AssetFinanceOrderAppService : IAssetFinanceOrderAppService
    {
        /// <summary>
        /// Every method opens its scopes from this factory, and only write scopes persist
        /// repository changes, through SaveChanges.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<AssetFinanceOrder> _assetFinanceOrderRepository;
        private readonly IRepository<AssetFinanceOrderEntry> _assetFinanceOrderEntryRepository;
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        /// <summary>
        /// A null argument throws ArgumentNullException naming that parameter before any field is
        /// assigned, so a built instance never holds a null dependency.
        /// </summary>
        public AssetFinanceOrderAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<AssetFinanceOrder> assetFinanceOrderRepository, IRepository<AssetFinanceOrderEntry> assetFinanceOrderEntryRepository, IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException(nameof(dbContextScopeFactory));
            }

            if (assetFinanceOrderRepository == null)
            {
                throw new ArgumentNullException(nameof(assetFinanceOrderRepository));
            }

            if (assetFinanceOrderEntryRepository == null)
            {
                throw new ArgumentNullException(nameof(assetFinanceOrderEntryRepository));
            }

            if (serviceBrokerConfigOptions == null)
            {
                throw new ArgumentNullException(nameof(serviceBrokerConfigOptions));
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _assetFinanceOrderRepository = assetFinanceOrderRepository;
            _assetFinanceOrderEntryRepository = assetFinanceOrderEntryRepository;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
        }

        #region IAssetFinanceOrderAppService Members

        /// <summary>
        /// A null order DTO returns null without touching the database, while a null or empty entry
        /// list is allowed and simply adds no entries.
        /// </summary>
        public AssetFinanceOrderDTO AddNewAssetFinanceOrder(AssetFinanceOrderDTO assetFinanceOrderDTO, List<AssetFinanceOrderEntryDTO> assetFinanceOrderEntries, ServiceHeader serviceHeader)
        {
            if (assetFinanceOrderDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    // The entity is built from the supplier, disbursement queue and description
                    // only; other DTO fields are not copied here.
                    AssetFinanceOrder assetFinanceOrder = AssetFinanceOrderFactory.CreateAssetFinanceOrder(assetFinanceOrderDTO.SupplierId, assetFinanceOrderDTO.LoanDisbursementQueueId, assetFinanceOrderDTO.Description);

                    this._assetFinanceOrderRepository.Add(assetFinanceOrder, serviceHeader);

                    if (assetFinanceOrderEntries != null && assetFinanceOrderEntries.Any())
                    {
                        foreach (AssetFinanceOrderEntryDTO assetFinanceOrderEntryDto in assetFinanceOrderEntries)
                        {
                            // Each entry takes its parent key from the new entity's Id and is
                            // stored by the same SaveChanges call as the order.
                            var assetFinanceOrderEntry = AssetFinanceOrderEntryFactory.CreateAssetFinanceOrderEntry(assetFinanceOrder.Id, assetFinanceOrderEntryDto.Description, assetFinanceOrderEntryDto.Quantity, assetFinanceOrderEntryDto.UnitCost);
                            this._assetFinanceOrderEntryRepository.Add(assetFinanceOrderEntry, serviceHeader);
                        }
                    }

                    // The new Id is copied back to the caller's DTO only when SaveChanges reports
                    // at least one written row. Otherwise the DTO keeps the Id it came in with,
                    // and the lookup below uses that value.
                    if (dbContextScope.SaveChanges(serviceHeader) > 0)
                    {
                        assetFinanceOrderDTO.Id = assetFinanceOrder.Id;
                    }
                }

                // The read runs after the write scope is disposed, in FindAssetFinanceOrder's own
                // read-only scope, so the DTO is built from the order as loaded back from the
                // repository.
                var newAssetFinanceOrderDTO = FindAssetFinanceOrder(assetFinanceOrderDTO.Id, serviceHeader);

                if (newAssetFinanceOrderDTO != null)
                {
                    // The reference number is stamped in a separate write scope after the first
                    // save. If the order is not found, null is returned and this step is skipped.
                    this.UpdateAssetFinanceOrderDocumentReferenceNumber(newAssetFinanceOrderDTO, serviceHeader);
                }

                return newAssetFinanceOrderDTO;
            }

            return null;
        }

        /// <summary>
        /// An unknown key gives null.
        /// </summary>
        public AssetFinanceOrderDTO FindAssetFinanceOrder(Guid assetFinanceOrderId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                AssetFinanceOrder assetFinanceOrder = this._assetFinanceOrderRepository.Get(assetFinanceOrderId, serviceHeader);

                if (assetFinanceOrder != null)
                {
                    return assetFinanceOrder.ProjectedAs<AssetFinanceOrderDTO>();
                }
            }

            return null;
        }

        /// <summary>
        /// Orders are matched by the date range and text, paged by pageIndex and pageSize and
        /// sorted on SequentialId. ItemsCount is passed through from the repository's paged result,
        /// not recounted from the projected page.
        /// </summary>
        public async Task<PageCollectionInfo<AssetFinanceOrderDTO>> FindAssetFinanceOrdersAsync(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetFinanceOrderSpecifications.AssetFinanceOrderFullText(startDate, endDate, text);
                var sortingOrder = new List<string>() { "SequentialId" };
                var pagedAssetFinanceOrders = await this._assetFinanceOrderRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, sortingOrder, true, serviceHeader);

                if (pagedAssetFinanceOrders != null)
                {
                    var assetFinanceOrderDtos = pagedAssetFinanceOrders.PageCollection.ProjectedAsCollection<AssetFinanceOrderDTO>();
                    int totalRecordCount = pagedAssetFinanceOrders.ItemsCount;

                    return new PageCollectionInfo<AssetFinanceOrderDTO>() { PageCollection = assetFinanceOrderDtos, ItemsCount = totalRecordCount };
                }
            }

            return null;
        }

        /// <summary>
        /// Paging and sorting are the same as in the date-range overload, but the filter is
        /// supplier and text. Null comes back only when the repository returns no paged result.
        /// </summary>
        public async Task<PageCollectionInfo<AssetFinanceOrderDTO>> FindAssetFinanceOrdersAsync(Guid supplierId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetFinanceOrderSpecifications.AssetFinanceOrderWithSupplierId(supplierId, text);
                var sortingOrder = new List<string>() { "SequentialId" };
                var pagedAssetFinanceOrders = await this._assetFinanceOrderRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, sortingOrder, true, serviceHeader);

                if (pagedAssetFinanceOrders != null)
                {
                    var assetFinanceOrderDtos = pagedAssetFinanceOrders.PageCollection.ProjectedAsCollection<AssetFinanceOrderDTO>();
                    int totalRecordCount = pagedAssetFinanceOrders.ItemsCount;

                    return new PageCollectionInfo<AssetFinanceOrderDTO>() { PageCollection = assetFinanceOrderDtos, ItemsCount = totalRecordCount };
                }
            }

            return null;
        }

        /// <summary>
        /// Loads one entry by key within a read-only scope, and returns null when no entry has that
        /// key.
        /// </summary>
        public async Task<AssetFinanceOrderEntryDTO> FindAssetFinanceOrderEntryAsync(Guid assetFinanceOrderEntryId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var assetFinanceOrderEntry = await this._assetFinanceOrderEntryRepository.GetAsync(assetFinanceOrderEntryId, serviceHeader);

                if (assetFinanceOrderEntry != null)
                {
                    return assetFinanceOrderEntry.ProjectedAs<AssetFinanceOrderEntryDTO>();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null rather than an empty list when the order has no entries, so callers must
        /// check for null before iterating.
        /// </summary>
        public async Task<List<AssetFinanceOrderEntryDTO>> FindAssetFinanceOrderEntriesAsync(Guid assetFinanceOrderId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetFinanceOrderEntrySpecifications.AssetFinanceOrderEntryWithAssetFinanceOrderId(assetFinanceOrderId);
                var itemCollection = await this._assetFinanceOrderEntryRepository.AllMatchingAsync(specification, serviceHeader);

                if (itemCollection != null && itemCollection.Any())
                {
                    return itemCollection.ProjectedAsCollection<AssetFinanceOrderEntryDTO>();
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Generates the reference number on the DTO first, then loads the stored order in a new
        /// write scope and copies the number onto it. Returns true only when SaveChanges reports at
        /// least one changed row. A null DTO returns false without opening a scope. If the order is
        /// missing, SaveChanges still runs but this method has changed nothing for it to persist.
        /// </summary>
        private bool UpdateAssetFinanceOrderDocumentReferenceNumber(AssetFinanceOrderDTO assetFinanceOrderDTO, ServiceHeader serviceHeader)
        {
            bool result = false;

            if (assetFinanceOrderDTO != null)
            {
                //Try to generate the document reference number for the AssetFinanceOrder
                assetFinanceOrderDTO.GenerateDocumentReferenceNumber(_serviceBrokerConfigOptions, serviceHeader);

                //Update the newly generated DocumentReferenceNumber
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    // The insert's scope is already disposed by this point, so the entity is
                    // reloaded by Id in this scope for the new number to be saved.
                    var assetFinanceOrder = this._assetFinanceOrderRepository.Get(assetFinanceOrderDTO.Id, serviceHeader);

                    if (assetFinanceOrder != null)
                    {
                        assetFinanceOrder.DocumentReferenceNumber = assetFinanceOrderDTO.DocumentReferenceNumber;
                    }

                    result = dbContextScope.SaveChanges(serviceHeader) > 0;
                }
            }

            return result;
        }
    }
}
