/*
 * Manages fixed assets: it registers and updates assets, records their movements between
 * departments and locations, takes disposals through audit and authorization, and runs a
 * depreciation pass over assets that are not disposed. Each write validates or checks its DTO,
 * builds an entity through a domain factory, adds it to or merges it into a repository inside a
 * scope from the scope factory, and reports success from the row count that SaveChangesAsync
 * returns. Reads open read-only scopes and project straight to DTOs. The disposal authorization
 * and the depreciation run first save their entity changes and then, outside that scope, build
 * journals and hand them to the journal posting service in one BulkSave call. Several operations
 * call this class's own methods, such as UpdateAssetAsync, FindAssetAsync and
 * FindLastAssetDepreciationByAssetIdAsync, so changing those methods also changes movements,
 * disposals and depreciation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valrezo.EntityFramework.Interfaces;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ControlModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetAgg;
using Domain.Seedwork;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetMovementHistoryAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetDisposalAgg;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.Services;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetDepreciationAgg;

namespace Application.MainBoundedContext.ControlModule.Services
{
    /// <summary>
    /// Holds only readonly references to injected collaborators and keeps no state between calls,
    /// so every call depends only on its arguments and what the repositories return.
    /// </summary>
    public class AssetAppService : IAssetAppService
    {
        /// <summary>
        /// Every public method opens its own scope from this factory. Writing methods use Create
        /// and commit with SaveChangesAsync, and reading methods use CreateReadOnly.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Asset> _assetRepository;
        private readonly IRepository<AssetMovementHistory> _assetMovementHistoryRepository;
        private readonly IRepository<AssetDisposal> _assetDisposalRepository;
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        /// <summary>
        /// Builds single and double ledger entries on journals and bulk-saves them. The disposal
        /// and depreciation flows call it only after their own entity changes have been saved.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly IRepository<AssetDepreciation> _assetDepreciationRepository;
        /// <summary>
        /// Supplies the DB, DDB, SLN, SYD and VDB depreciation figures used by
        /// AddNewAssetDepreciationAsync.
        /// </summary>
        private readonly IFinancialsService _financialsService;
        /// <summary>
        /// Used only to look up the custodian employee in FindAssetsByCustodianIdAsync.
        /// </summary>
        private readonly IEmployeeAppService _employeeAppService;

        //ctor
        public AssetAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Asset> assetRepository,
            IRepository<AssetMovementHistory> assetMovementHistoryRepository, IRepository<AssetDisposal> assetDisposalRepository,
            IRepository<AssetDepreciation> assetDepreciationRepository, IPostingPeriodAppService postingPeriodAppService,
            IJournalEntryPostingService journalEntryPostingService, IFinancialsService financialsService, IEmployeeAppService employeeAppService)
        {
            // Each dependency is checked when the service is built, so a missing registration
            // throws ArgumentNullException with the parameter name here rather than a null
            // reference later inside a method.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (assetRepository == null)
                throw new ArgumentNullException("assetRepository");
            if (assetMovementHistoryRepository == null)
                throw new ArgumentNullException("assetMovementHistoryRepository");
            if (assetDisposalRepository == null)
                throw new ArgumentNullException("assetDisposalRepository");
            if (postingPeriodAppService == null)
                throw new ArgumentNullException("postingPeriodAppService");
            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");
            if (assetDepreciationRepository == null)
                throw new ArgumentNullException("assetDepreciationRepository");
            if (financialsService == null)
                throw new ArgumentNullException("financialsService");
            if (employeeAppService == null)
                throw new ArgumentNullException("employeeAppService");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._assetRepository = assetRepository;
            this._postingPeriodAppService = postingPeriodAppService;
            this._journalEntryPostingService = journalEntryPostingService;
            this._assetMovementHistoryRepository = assetMovementHistoryRepository;
            this._assetDisposalRepository = assetDisposalRepository;
            this._assetDepreciationRepository = assetDepreciationRepository;
            this._financialsService = financialsService;
            this._employeeAppService = employeeAppService;
        }

        //Asset
        public async Task<AssetDTO> AddNewAssetAsync(AssetDTO assetDTO, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            //validate
            var assetBindingModel = assetDTO.ProjectedAs<AssetBindingModel>();
            // The DTO is validated through its binding-model projection. All error messages are
            // joined with newlines into one InvalidOperationException, so an invalid DTO never
            // reaches the database.
            assetBindingModel.ValidateAll();
            if (assetBindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, assetBindingModel.ErrorMessages));
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The factory receives the DTO fields, with Status converted from the enum to int.
                // The disposal flag is not applied when an asset is added, only in
                // UpdateAssetAsync.
                var assetItem = AssetFactory.CreateAsset(assetDTO.GoodsReceivedNoteItemId, assetDTO.GoodsDispatchNoteId, assetDTO.ItemRegisterId,
                    assetDTO.SupplierId, assetDTO.BranchId, assetDTO.SerialNumber, assetDTO.Manufacturer, assetDTO.Model,
                    assetDTO.TagNumber, assetDTO.PurchasePrice, assetDTO.OpeningBookValue, assetDTO.UsefulLife, 
                    assetDTO.ResidualValue, assetDTO.LocationId, assetDTO.Remarks, (int)assetDTO.Status);

                // The department is copied unless it is Guid.Empty. A null DepartmentId is
                // therefore assigned as null, while an empty Guid is never assigned.
                if (assetDTO.DepartmentId == null || assetDTO.DepartmentId != Guid.Empty)
                {
                    assetItem.DepartmentId = assetDTO.DepartmentId;
                }

                this._assetRepository.Add(assetItem, serviceHeader);

                // Returns the projected entity when the save reports at least one affected row,
                // and null otherwise, so callers must check for null rather than expect an
                // exception.
                return await scope.SaveChangesAsync(serviceHeader) > 0 ? assetItem.ProjectedAs<AssetDTO>() : null;
            }
        }
        /// <summary>
        /// Runs the same validation as the add path, then builds a complete new entity from the DTO
        /// and merges it into the stored one instead of editing the loaded entity field by field.
        /// The movement batch and disposal authorization also go through this method, so it must
        /// receive a DTO that passes validation.
        /// </summary>
        public async Task<bool> UpdateAssetAsync(AssetDTO assetDTO, ServiceHeader serviceHeader)
        {
            //validate
            var assetBindingModel = assetDTO.ProjectedAs<AssetBindingModel>();
            assetBindingModel.ValidateAll();
            if (assetBindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, assetBindingModel.ErrorMessages));
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                // When no asset has this Id, nothing is merged and the result is whatever the save
                // reports. A missing asset does not throw.
                var sourceItem = await this._assetRepository.GetAsync(assetDTO.Id, serviceHeader);
                if (sourceItem != null)
                {
                    var assetItem = AssetFactory.CreateAsset(assetDTO.GoodsReceivedNoteItemId, assetDTO.GoodsDispatchNoteId, assetDTO.ItemRegisterId,
                    assetDTO.SupplierId, assetDTO.BranchId, assetDTO.SerialNumber, assetDTO.Manufacturer, assetDTO.Model,
                    assetDTO.TagNumber, assetDTO.PurchasePrice, assetDTO.OpeningBookValue, assetDTO.UsefulLife,
                    assetDTO.ResidualValue, assetDTO.LocationId, assetDTO.Remarks, (int)assetDTO.Status);

                    if (assetDTO.DepartmentId == null || assetDTO.DepartmentId != Guid.Empty)
                    {
                        assetItem.DepartmentId = assetDTO.DepartmentId;
                    }

                    // The disposal flag follows the DTO in both directions, so an update sent with
                    // IsFlaggedForDisposal false clears a flag that was set earlier.
                    if (assetDTO.IsFlaggedForDisposal)
                    {
                        assetItem.FlagForDisposal();
                    }
                    else
                    {
                        assetItem.UnFlagForDisposal();
                    }

                    // Merge receives both the tracked entity and the freshly built one. The
                    // repository decides which values reach the stored row.
                    this._assetRepository.Merge(sourceItem, assetItem, serviceHeader);
                }

                return await scope.SaveChangesAsync(serviceHeader) > 0;
            }
        }
        /// <summary>
        /// Loads every asset with no specification. FindAssetsByCustodianIdAsync builds on this
        /// list.
        /// </summary>
        public async Task<List<AssetDTO>> FindAssetsAsync(ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                return await _assetRepository.GetAllAsync<AssetDTO>(serviceHeader);
            }
        }
        /// <summary>
        /// Paged listing through the default specification, ordered by SequentialId. Its boolean
        /// repository argument differs from the text searches below.
        /// </summary>
        public async Task<PageCollectionInfo<AssetDTO>> FindAssetsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetSpecifications.DefaultSpec();
                var sortOrder = new List<string>() { "SequentialId" };

                return await _assetRepository.AllMatchingPagedAsync<AssetDTO>(specification, pageIndex, pageSize,
                    sortOrder, false, serviceHeader);
            }
        }
        /// <summary>
        /// Paged full-text search over assets, ordered by SequentialId.
        /// </summary>
        public async Task<PageCollectionInfo<AssetDTO>> FindAssetsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetSpecifications.AssetFullText(text);
                var sortOrder = new List<string>() { "SequentialId" };

                return await _assetRepository.AllMatchingPagedAsync<AssetDTO>(specification, pageIndex, pageSize,
                    sortOrder, true, serviceHeader);
            }
        }
        /// <summary>
        /// Same paging as the text search, but filtered through the disposal specification so the
        /// results can be offered for disposal.
        /// </summary>
        public async Task<PageCollectionInfo<AssetDTO>> FindAssetForDisposalAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetSpecifications.AssetForDisposal(text);
                var sortOrder = new List<string>() { "SequentialId" };

                return await _assetRepository.AllMatchingPagedAsync<AssetDTO>(specification, pageIndex, pageSize,
                    sortOrder, true, serviceHeader);
            }
        }
        /// <summary>
        /// Synchronous counterpart of FindAssetAsync that reads through the same repository with
        /// Get instead of GetAsync.
        /// </summary>
        public AssetDTO FindAsset(Guid assetId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                return _assetRepository.Get<AssetDTO>(assetId, serviceHeader);
            }
        }
        public async Task<AssetDTO> FindAssetAsync(Guid assetId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                return await _assetRepository.GetAsync<AssetDTO>(assetId, serviceHeader);
            }
        }
        public async Task<List<AssetDTO>> FindAssetsByItemRegisterIdAsync(Guid itemRegisterId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetSpecifications.AssetWithItemRegisterId(itemRegisterId);
                return await _assetRepository.AllMatchingAsync<AssetDTO>(specification, serviceHeader);
            }
        }
        public async Task<List<AssetDTO>> FindAssetsByGoodsDispatchNoteIdAsync(Guid goodsDispatchNoteId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetSpecifications.AssetWithGoodsDispatchNoteId(goodsDispatchNoteId);
                return await _assetRepository.AllMatchingAsync<AssetDTO>(specification, serviceHeader);
            }
        }
        /// <summary>
        /// Passes the Disposed status code so the specification can exclude those assets. The
        /// depreciation run iterates over exactly this list.
        /// </summary>
        public async Task<List<AssetDTO>> FindAssetsNotDisposedAsync(ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetSpecifications.AssetNotDisposed((int)AssetStatus.Disposed);
                return await _assetRepository.AllMatchingAsync<AssetDTO>(specification, serviceHeader);
            }
        }
        /// <summary>
        /// Finds the assets currently held by one employee by comparing each asset's latest
        /// movement with that employee's name and department. It also fills in CurrentBookValue on
        /// the assets it scans.
        /// </summary>
        public async Task<List<AssetDTO>> FindAssetsByCustodianIdAsync(Guid custodianId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var assetList = new List<AssetDTO>();

                // Calls FindAssetsAsync, which applies no specification, so every asset is scanned
                // regardless of the local name.
                var assetsNotDisposed = await FindAssetsAsync(serviceHeader);
                var employee = _employeeAppService.FindEmployee(custodianId, serviceHeader);
                // An unknown employee or an empty asset list returns an empty list, not null.
                if (assetsNotDisposed != null && assetsNotDisposed.Any() && employee != null)
                {
                    foreach (var asset in assetsNotDisposed)
                    {
                        // Issues two queries for each asset, one for its latest movement and one
                        // for its latest depreciation, so the cost grows with the number of
                        // assets.
                        var movementHistory = await this.FindLatestAssetMovementHistoryByAssetIdAsync(asset.Id, serviceHeader);
                        // Only the latest movement counts. Its Recipient must equal the employee's
                        // CustomerFullName exactly and its destination must be the employee's
                        // department. An asset this employee held before a later movement to
                        // someone else is left out.
                        if (movementHistory != null && movementHistory.Recipient == employee.CustomerFullName &&
                            movementHistory.DestinationDepartmentId == employee.DepartmentId)
                        {
                            assetList.Add(asset);
                        }

                        //asset depreciation
                        var depreciation = await FindLastAssetDepreciationByAssetIdAsync(asset.Id, serviceHeader);
                        // The book value comes from the newest depreciation's EndingBookValue, or
                        // from PurchasePrice when the asset has never been depreciated. For
                        // example, a purchase price of 1000 with a last ending value of 600 shows
                        // 600. Non-matching assets get the value too but are not returned.
                        asset.CurrentBookValue = depreciation != null ? depreciation.EndingBookValue : asset.PurchasePrice;
                    }
                }

                return assetList;
            }
        }


        //AssetMovementHistory
        public async Task<AssetMovementHistoryDTO> AddNewAssetMovementHistoryAsync(AssetMovementHistoryDTO assetMovementHistoryDTO, ServiceHeader serviceHeader)
        {
            //validate
            var assetMovementHistoryBindingModel = assetMovementHistoryDTO.ProjectedAs<AssetMovementHistoryBindingModel>();
            // Validates the single movement through its binding model and throws with the joined
            // messages before any scope opens.
            assetMovementHistoryBindingModel.ValidateAll();
            if (assetMovementHistoryBindingModel.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, assetMovementHistoryBindingModel.ErrorMessages));
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                var assetMovementHistory = AssetMovementHistoryFactory.CreateAssetMovementHistory(assetMovementHistoryDTO.AssetId,
                    assetMovementHistoryDTO.SourceDepartmentId, assetMovementHistoryDTO.DestinationDepartmentId,
                    assetMovementHistoryDTO.SourceLocationId, assetMovementHistoryDTO.DestinationLocationId,
                    assetMovementHistoryDTO.Sender, assetMovementHistoryDTO.Recipient, assetMovementHistoryDTO.Remarks,
                    (int)assetMovementHistoryDTO.Type);

                this._assetMovementHistoryRepository.Add(assetMovementHistory, serviceHeader);

                // Returns the projected movement when the save affected rows, otherwise null.
                return await scope.SaveChangesAsync(serviceHeader) > 0 ? assetMovementHistory.ProjectedAs<AssetMovementHistoryDTO>() : null;
            }
        }
        /// <summary>
        /// Batch version that skips binding-model validation. It adds every movement to one scope
        /// and commits them with a single SaveChangesAsync, then moves each asset to match.
        /// </summary>
        public async Task<bool> AddNewAssetMovementHistoryAsync(List<AssetMovementHistoryDTO> assetMovementHistoryDTOs, ServiceHeader serviceHeader)
        {
            bool result = false;
            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var assetMovementHistoryDTO in assetMovementHistoryDTOs) 
                {
                    var assetMovementHistory = AssetMovementHistoryFactory.CreateAssetMovementHistory(assetMovementHistoryDTO.AssetId,
                    assetMovementHistoryDTO.SourceDepartmentId, assetMovementHistoryDTO.DestinationDepartmentId,
                    assetMovementHistoryDTO.SourceLocationId, assetMovementHistoryDTO.DestinationLocationId,
                    assetMovementHistoryDTO.Sender, assetMovementHistoryDTO.Recipient, assetMovementHistoryDTO.Remarks,
                    (int)assetMovementHistoryDTO.Type);

                    this._assetMovementHistoryRepository.Add(assetMovementHistory, serviceHeader);
                }

                // An empty list adds nothing, so the save reports zero rows, result is false and
                // no asset is updated.
                result = await scope.SaveChangesAsync(serviceHeader) > 0;
            }

            // Assets are updated only after the movements have been saved. Each asset is reloaded,
            // gets the movement's destination department and location, and is promoted from
            // Acquired to Deployed. Any other status is kept.
            if (result)
            {
                foreach(var assetMovementHistory in assetMovementHistoryDTOs) 
                {
                    var asset = await this.FindAssetAsync(assetMovementHistory.AssetId, serviceHeader);
                    asset.DepartmentId = assetMovementHistory.DestinationDepartmentId;
                    asset.LocationId = assetMovementHistory.DestinationLocationId;
                    // Status is compared and set through byte casts of the enum values.
                    if (asset.Status == (byte)AssetStatus.Acquired) 
                    {
                        asset.Status = (byte)AssetStatus.Deployed;
                    }

                    // Each update runs in its own scope through UpdateAssetAsync, including its
                    // validation. result is overwritten on every pass, so the return value
                    // reflects only the last asset update. When one asset appears twice, the later
                    // destination in list order is the one that stays.
                    result = await this.UpdateAssetAsync(asset, serviceHeader);
                }
            }

            return result;
        }

        /// <summary>
        /// Loads every movement for the asset into memory and returns the one with the newest
        /// CreatedDate, or null when the asset has none. Custodian matching depends on this choice.
        /// </summary>
        public async Task<AssetMovementHistoryDTO> FindLatestAssetMovementHistoryByAssetIdAsync(Guid assetId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetMovementHistorySpecifications.AssetMovementHistoryWithAssetId(assetId);
                var assetMovementHistories = await this._assetMovementHistoryRepository.AllMatchingAsync<AssetMovementHistoryDTO>(specification, serviceHeader);

                return assetMovementHistories.OrderByDescending(m => m.CreatedDate).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns all movements for the asset in the order the repository yields them, with no
        /// sorting applied here.
        /// </summary>
        public async Task<List<AssetMovementHistoryDTO>> FindAssetMovementHistoriesAsync(Guid assetId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetMovementHistorySpecifications.AssetMovementHistoryWithAssetId(assetId);
                var sortOrder = new List<string>(); sortOrder.Add("SequentialId");

                return await this._assetMovementHistoryRepository.AllMatchingAsync<AssetMovementHistoryDTO>(specification, serviceHeader);
            }
        }

        /// <summary>
        /// Paged search by text and date range, ordered by SequentialId.
        /// </summary>
        public async Task<PageCollectionInfo<AssetMovementHistoryDTO>> FindAssetMovementHistoriesAsync(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetMovementHistorySpecifications.AssetMovementHistoryByFilterWithDateRange(text, startDate, endDate);

                var sortOrder = new List<string>() { "SequentialId" };

                return await this._assetMovementHistoryRepository.AllMatchingPagedAsync<AssetMovementHistoryDTO>(specification, pageIndex, pageSize, sortOrder, false, serviceHeader);
            }
        }


        //AssetDisposal
        public async Task<AssetDisposalDTO> AddNewAssetDisposalAsync(AssetDisposalDTO assetDisposalDTO, ServiceHeader serviceHeader)
        {
            // The three nullable GL account ids must be present and non-empty, and the asset chart
            // account must not be Guid.Empty. Otherwise the call throws before any scope opens.
            // AuthorizeAssetDisposalAsync repeats the same check.
            if (assetDisposalDTO.AssetAccumulatedDepreciationAccountId == null || assetDisposalDTO.AssetAccumulatedDepreciationAccountId == Guid.Empty ||
                assetDisposalDTO.AssetDepreciationExpenseAccountId == null || assetDisposalDTO.AssetDepreciationExpenseAccountId == Guid.Empty ||
                assetDisposalDTO.AssetGainLossAccountId == null || assetDisposalDTO.AssetGainLossAccountId == Guid.Empty ||
                assetDisposalDTO.AssetChartOfAccountId == Guid.Empty)
            {
                throw new InvalidOperationException("Sorry, the asset GL accounts needed for asset disposal were not found!");
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The account ids are only checked here. The factory receives the asset, branch,
                // reason, condition, record status and disposal price.
                var assetDisposal = AssetDisposalFactory.CreateAssetDisposal(assetDisposalDTO.AssetId, assetDisposalDTO.BranchId,
                    assetDisposalDTO.Reason, assetDisposalDTO.Condition, assetDisposalDTO.RecordStatus, assetDisposalDTO.DisposalPrice);
                this._assetDisposalRepository.Add(assetDisposal, serviceHeader);

                return await scope.SaveChangesAsync(serviceHeader) > 0 ? assetDisposal.ProjectedAs<AssetDisposalDTO>() : null;
            }
        }
        /// <summary>
        /// Unlike the add path, the update runs no account check and no validation. A missing Id
        /// merges nothing and returns what the save reports.
        /// </summary>
        public async Task<bool> UpdateAssetDisposalAsync(AssetDisposalDTO assetDisposalDTO, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var sourceItem = await this._assetDisposalRepository.GetAsync(assetDisposalDTO.Id, serviceHeader);
                if (sourceItem != null)
                {
                    var assetDisposalItem = AssetDisposalFactory.CreateAssetDisposal(assetDisposalDTO.AssetId, assetDisposalDTO.BranchId,
                    assetDisposalDTO.Reason, assetDisposalDTO.Condition, assetDisposalDTO.RecordStatus, assetDisposalDTO.DisposalPrice);

                    this._assetDisposalRepository.Merge(sourceItem, assetDisposalItem, serviceHeader);
                }

                return await scope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Moves a disposal out of Pending. Records in any other status, or missing records, return
        /// false without saving.
        /// </summary>
        public async Task<bool> AuditAssetDisposalAsync(AssetDisposalDTO assetDisposalDTO, int procurementAuditOption, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var sourceItem = await this._assetDisposalRepository.GetAsync(assetDisposalDTO.Id, serviceHeader);

                if (sourceItem == null || sourceItem.RecordStatus != (byte)ProcurementAuditStatus.Pending)
                {
                    return false;
                }

                // The integer option is cast straight to the enum. Audit and Discard both stamp
                // the remarks, the current user name and local time, and differ only in the status
                // they set.
                ProcurementAuditOption procurementAuditOptionEnum = (ProcurementAuditOption)procurementAuditOption;

                switch (procurementAuditOptionEnum)
                {
                    case ProcurementAuditOption.Audit:
                        sourceItem.RecordStatus = (byte)ProcurementAuditStatus.Audited;
                        sourceItem.AuditRemarks = assetDisposalDTO.AuditRemarks;
                        sourceItem.AuditedBy = serviceHeader.ApplicationUserName;
                        sourceItem.AuditedDate = DateTime.Now;
                        break;
                    case ProcurementAuditOption.Discard:
                        sourceItem.RecordStatus = (byte)ProcurementAuditStatus.Discarded;
                        sourceItem.AuditRemarks = assetDisposalDTO.AuditRemarks;
                        sourceItem.AuditedBy = serviceHeader.ApplicationUserName;
                        sourceItem.AuditedDate = DateTime.Now;
                        break;

                    // Any other option leaves the entity unchanged, so the result depends on
                    // whether the save reports any affected rows.
                    default:
                        break;
                }

                return await scope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Runs in two phases. It first records the authorization decision on the disposal and
        /// saves it. Then, for an Authorize decision only, it marks the asset Disposed and posts
        /// the disposal journals. The branch chosen depends on the disposal price compared with the
        /// asset's current book value.
        /// </summary>
        public async Task<bool> AuthorizeAssetDisposalAsync(AssetDisposalDTO assetDisposalDTO, int procurementAuthOption, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;
            if (assetDisposalDTO.AssetAccumulatedDepreciationAccountId == null || assetDisposalDTO.AssetAccumulatedDepreciationAccountId == Guid.Empty ||
                assetDisposalDTO.AssetDepreciationExpenseAccountId == null || assetDisposalDTO.AssetDepreciationExpenseAccountId == Guid.Empty ||
                assetDisposalDTO.AssetGainLossAccountId == null || assetDisposalDTO.AssetGainLossAccountId == Guid.Empty ||
                assetDisposalDTO.AssetChartOfAccountId == Guid.Empty)
            {
                throw new InvalidOperationException("Sorry, the asset GL accounts needed for asset disposal were not found!");
            }

            int appliedAuthOption = 0;
            // These defaults apply when the asset has no depreciation record: the book value is
            // the purchase price and the accumulated depreciation is zero.
            var endingBookValue = assetDisposalDTO.AssetPurchasePrice;
            decimal accumulatedDepreciation = 0;
            // The posting period is read before the scope opens. When it is null, an Authorize
            // decision throws before anything is saved; any other decision is still saved before
            // the method throws.
            var postingPeriod = this._postingPeriodAppService.FindCurrentPostingPeriod(serviceHeader);

            if (assetDisposalDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var sourceItem = await this._assetDisposalRepository.GetAsync(assetDisposalDTO.Id, serviceHeader);

                    // Only records in the Approved authorization status go on. Any other record
                    // returns false from inside the scope, with nothing saved.
                    if (sourceItem == null || sourceItem.RecordStatus != (byte)ProcurementAuthStatus.Approved)
                    {
                        return result;
                    }

                    ProcurementAuthOption procurementAuthOptionEnum = (ProcurementAuthOption)procurementAuthOption;

                    switch (procurementAuthOptionEnum)
                    {
                        case ProcurementAuthOption.Authorize:
                            if (postingPeriod == null)
                                throw new InvalidOperationException("Sorry, but requisite minimum requirements have not been satisfied viz. (posting period may be null/ asset disposal update was failed!)");
                            sourceItem.RecordStatus = (int)ProcurementAuthStatus.Authorized;
                            sourceItem.AuthorizationRemarks = assetDisposalDTO.AuthorizationRemarks;
                            sourceItem.AuthorizedBy = serviceHeader.ApplicationUserName;
                            sourceItem.AuthorizedDate = DateTime.Now;
                            // Remembers that Authorize was chosen, so journal posting runs only
                            // for that decision. Unauthorize saves the status and remarks only.
                            appliedAuthOption = (int)ProcurementAuthOption.Authorize;
                            break;
                        case ProcurementAuthOption.Unauthorize:
                            sourceItem.RecordStatus = (int)ProcurementAuthStatus.Unauthorized;
                            sourceItem.AuthorizationRemarks = assetDisposalDTO.AuthorizationRemarks;
                            sourceItem.AuthorizedBy = serviceHeader.ApplicationUserName;
                            sourceItem.AuthorizedDate = DateTime.Now;
                            break;

                        default:
                            break;
                    }

                    var affectedRows = await scope.SaveChangesAsync(serviceHeader);
                    result = affectedRows > 0;
                }

                // The posting phase needs both a successful save and a posting period. When the
                // save affects no rows, for example with an unrecognised option, the else branch
                // throws as well.
                if (result && postingPeriod != null)
                {
                    #region Perform Journal Posting

                    if (appliedAuthOption == (int)ProcurementAuthOption.Authorize)
                    {
                        var journals = new List<Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.Journal>();

                        #region asset disposal

                        // The asset and its newest depreciation are read only after the
                        // authorization is saved. Their figures replace the defaults used in the
                        // branch tests below.
                        var asset = await this.FindAssetAsync(assetDisposalDTO.AssetId, serviceHeader);

                        var currentDepreciation = await this.FindLastAssetDepreciationByAssetIdAsync(assetDisposalDTO.AssetId, serviceHeader);
                        if (currentDepreciation != null)
                        {
                            endingBookValue = currentDepreciation.EndingBookValue;
                            accumulatedDepreciation = currentDepreciation.AccumulatedDepreciation;
                        }

                        // Builds the shared journal reference from the tag and condition
                        // description. Tag T1 with condition Good gives "T1:Good->Asset Disposal
                        // (1/1)".
                        var reference = string.Format("{0}:{1}->Asset Disposal ({2}/{3})",
                                                        asset.TagNumber, assetDisposalDTO.ConditionDescription, 1, 1);

                        // The asset is marked Disposed through UpdateAssetAsync in its own scope,
                        // before any journal is built. result holds that outcome until the
                        // BulkSave callback sets it.
                        asset.Status = (byte)AssetStatus.Disposed;
                        bool procurementResult = await UpdateAssetAsync(asset, serviceHeader);
                        result = procurementResult;

                        // Taken when the price is below book value and the asset is not exactly
                        // fully depreciated. For a purchase price of 1000, an ending value of 600,
                        // accumulated depreciation of 400 and a price of 500, the journals are
                        // 1000, 400, 100 (600 minus 500) and 500.
                        if (assetDisposalDTO.DisposalPrice < endingBookValue && accumulatedDepreciation != asset.PurchasePrice)
                        {
                            var depreciationExpenseAmount = assetDisposalDTO.DisposalPrice;
                            var gainFromAssetDisposal = endingBookValue - assetDisposalDTO.DisposalPrice;

                            #region journal 2 //////

                            var journal2 = Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(
                                            null, postingPeriod.Id, assetDisposalDTO.BranchId,
                                            null, asset.PurchasePrice, asset.TagNumber, "Asset Disposal", reference,
                                            moduleNavigationItemCode, (int)SystemTransactionCode.AssetDisposal, assetDisposalDTO.CreatedDate, serviceHeader);


                            // Single entry of the full purchase price against the asset type's
                            // chart account. A null account id is passed as Guid.Empty.
                            this._journalEntryPostingService.PerformSingleEntry(journal2, asset.ItemRegisterAssetTypeChartOfAccountId ?? Guid.Empty, asset.PurchasePrice, null);
                            journals.Add(journal2);

                            #endregion

                            #region journal 3 /////////

                            var journal3 = Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(
                                            null, postingPeriod.Id, assetDisposalDTO.BranchId,
                                            null, accumulatedDepreciation, asset.TagNumber, "Asset Disposal", reference,
                                            moduleNavigationItemCode, (int)SystemTransactionCode.AssetDisposal, assetDisposalDTO.CreatedDate, serviceHeader);


                            // Moves the accumulated depreciation between the chart account and the
                            // accumulated depreciation account, in that order.
                            this._journalEntryPostingService.PerformDoubleEntry(journal3, asset.ItemRegisterAssetTypeChartOfAccountId ?? Guid.Empty,
                                                                                       asset.ItemRegisterAssetTypeAccumulatedDepreciationAccountId ?? Guid.Empty, null, null);
                            journals.Add(journal3);

                            #endregion

                            #region journal 4 ////////

                            var journal4 = Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(
                                            null, postingPeriod.Id, assetDisposalDTO.BranchId,
                                            null, gainFromAssetDisposal, asset.TagNumber, "Asset Disposal", reference,
                                            moduleNavigationItemCode, (int)SystemTransactionCode.AssetDisposal, assetDisposalDTO.CreatedDate, serviceHeader);


                            // The book value minus the price is posted with the chart account
                            // first and the gain/loss account second.
                            this._journalEntryPostingService.PerformDoubleEntry(journal4, asset.ItemRegisterAssetTypeChartOfAccountId ?? Guid.Empty,
                                                                                       asset.ItemRegisterAssetTypeGainLossAccountId ?? Guid.Empty, null, null);
                            journals.Add(journal4);

                            #endregion

                            #region journal 5 //////////

                            var journal5 = Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(
                                            null, postingPeriod.Id, assetDisposalDTO.BranchId,
                                            null, depreciationExpenseAmount, asset.TagNumber, "Asset Disposal", reference,
                                            moduleNavigationItemCode, (int)SystemTransactionCode.AssetDisposal, assetDisposalDTO.CreatedDate, serviceHeader);


                            // The disposal price itself goes through depreciationExpenseAmount and
                            // is posted between the chart and gain/loss accounts.
                            this._journalEntryPostingService.PerformDoubleEntry(journal5, asset.ItemRegisterAssetTypeChartOfAccountId ?? Guid.Empty,
                                                                                       asset.ItemRegisterAssetTypeGainLossAccountId ?? Guid.Empty, null, null);
                            journals.Add(journal5);

                            #endregion
                        }
                        else if (assetDisposalDTO.DisposalPrice > endingBookValue)
                        {
                            var depreciationExpenseAmount = assetDisposalDTO.DisposalPrice;
                            var lossFromAssetDisposal = assetDisposalDTO.DisposalPrice - endingBookValue;

                            #region journal 2 //////

                            var journal2 = Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(
                                            null, postingPeriod.Id, assetDisposalDTO.BranchId,
                                            null, asset.PurchasePrice, asset.TagNumber, "Asset Disposal", reference,
                                            moduleNavigationItemCode, (int)SystemTransactionCode.AssetDisposal, assetDisposalDTO.CreatedDate, serviceHeader);


                            this._journalEntryPostingService.PerformSingleEntry(journal2, asset.ItemRegisterAssetTypeChartOfAccountId ?? Guid.Empty, asset.PurchasePrice, null);
                            journals.Add(journal2);

                            #endregion

                            #region journal 3 /////////

                            var journal3 = Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(
                                            null, postingPeriod.Id, assetDisposalDTO.BranchId,
                                            null, accumulatedDepreciation, asset.TagNumber, "Asset Disposal", reference,
                                            moduleNavigationItemCode, (int)SystemTransactionCode.AssetDisposal, assetDisposalDTO.CreatedDate, serviceHeader);


                            this._journalEntryPostingService.PerformDoubleEntry(journal3, asset.ItemRegisterAssetTypeChartOfAccountId ?? Guid.Empty,
                                                                                       asset.ItemRegisterAssetTypeAccumulatedDepreciationAccountId ?? Guid.Empty, null, null);
                            journals.Add(journal3);

                            #endregion

                            #region journal 4 ////////

                            var journal4 = Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(
                                            null, postingPeriod.Id, assetDisposalDTO.BranchId,
                                            null, lossFromAssetDisposal, asset.TagNumber, "Asset Disposal", reference,
                                            moduleNavigationItemCode, (int)SystemTransactionCode.AssetDisposal, assetDisposalDTO.CreatedDate, serviceHeader);


                            this._journalEntryPostingService.PerformDoubleEntry(journal4, asset.ItemRegisterAssetTypeGainLossAccountId ?? Guid.Empty,
                                                                                       asset.ItemRegisterAssetTypeChartOfAccountId ?? Guid.Empty, null, null);
                            journals.Add(journal4);

                            #endregion

                            #region journal 5 //////////

                            var journal5 = Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(
                                            null, postingPeriod.Id, assetDisposalDTO.BranchId,
                                            null, depreciationExpenseAmount, asset.TagNumber, "Asset Disposal", reference,
                                            moduleNavigationItemCode, (int)SystemTransactionCode.AssetDisposal, assetDisposalDTO.CreatedDate, serviceHeader);


                            this._journalEntryPostingService.PerformDoubleEntry(journal5, asset.ItemRegisterAssetTypeChartOfAccountId ?? Guid.Empty,
                                                                                       asset.ItemRegisterAssetTypeGainLossAccountId ?? Guid.Empty, null, null);
                            journals.Add(journal5);

                            #endregion
                        }
                        else if (assetDisposalDTO.DisposalPrice == 0 && accumulatedDepreciation >= asset.PurchasePrice)
                        {
                            //fully depreciated fixed assets
                            var journal1 = Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(
                                            null, postingPeriod.Id, assetDisposalDTO.BranchId,
                                            null, asset.PurchasePrice, asset.TagNumber, "Asset Disposal", reference,
                                            moduleNavigationItemCode, (int)SystemTransactionCode.AssetDisposal, assetDisposalDTO.CreatedDate, serviceHeader);


                            // One journal moves the purchase price between the chart account and
                            // the accumulated depreciation account.
                            this._journalEntryPostingService.PerformDoubleEntry(journal1, asset.ItemRegisterAssetTypeChartOfAccountId ?? Guid.Empty,
                                                                                       asset.ItemRegisterAssetTypeAccumulatedDepreciationAccountId ?? Guid.Empty, null, null);
                            journals.Add(journal1);
                        }

                        // All journals built above go to BulkSave in one call. The callback sets
                        // result from the reported RowCount.
                        this._journalEntryPostingService.BulkSave(serviceHeader, cb =>
                        {
                            result = cb.RowCount > 0;
                        }, journals);

                        #endregion
                    }

                    #endregion
                }
                else
                {
                    throw new InvalidOperationException("Sorry, but requisite minimum requirements have not been satisfied viz. (posting period may be null/ asset disposal update was failed!)");
                }
            }

            return result;
        }

        /// <summary>
        /// Paged disposals filtered by record status, text and date range, ordered by SequentialId.
        /// </summary>
        public async Task<PageCollectionInfo<AssetDisposalDTO>> FindAssetDisposalsAsync(int recordStatus, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetDisposalSpecifications.AssetDisposalsByRecordStatusWithDateRange(recordStatus, text, startDate, endDate);

                var sortOrder = new List<string>() { "SequentialId" };

                return await this._assetDisposalRepository.AllMatchingPagedAsync<AssetDisposalDTO>(specification, pageIndex, pageSize, sortOrder, true, serviceHeader);
            }
        }


        //AssetDepreciation
        public async Task<bool> AddNewAssetDepreciationAsync(int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            // Computes one period of depreciation for each asset that is not disposed. Entity
            // records and journals are collected in memory, the records are saved in one
            // SaveChangesAsync, and the journals are posted only when that save affected rows.
            bool result = false;
            var journals = new List<Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.Journal>();
            List<AssetDepreciation> assetDepreciations = new List<AssetDepreciation>();
            using (var scope = _dbContextScopeFactory.Create())
            {
                var assetsNotDisposed = await FindAssetsNotDisposedAsync(serviceHeader);
                var currentPostingPeriod = this._postingPeriodAppService.FindCurrentPostingPeriod(serviceHeader);
                // The next reference is the largest stored Reference plus one across the whole
                // table, or 1 when the table is empty. The raw SQL uses the configured table
                // prefix.
                var lastReferenceNumber = _assetDepreciationRepository.DatabaseSqlQuery<int>(String.Format("SELECT ISNULL(MAX(Reference),0) + 1 AS Expr1 FROM {0}AssetDepreciations", DefaultSettings.Instance.TablePrefix), serviceHeader).FirstOrDefault();

                foreach (var asset in assetsNotDisposed)
                {
                    var assetDepreciation = new AssetDepreciationDTO();
                    var accumulatedDepreciation = 0.0M;

                    // The previous record supplies the carried-forward book value and accumulated
                    // depreciation. Without one, the book value starts from the opening book value
                    // and accumulation starts at zero.
                    var previousDepreciation = await FindLastAssetDepreciationByAssetIdAsync(asset.Id, serviceHeader);
                    // A previous record exists for this asset, so its ending value and accumulated
                    // total are carried forward.
                    if (previousDepreciation != null)
                    {
                        assetDepreciation.BeginningBookValue = previousDepreciation.EndingBookValue;
                        accumulatedDepreciation = previousDepreciation.AccumulatedDepreciation;
                    }
                    else
                    {
                        assetDepreciation.BeginningBookValue = asset.OpeningBookValue;
                    }

                    // Depreciation is charged only when there is a current posting period, the
                    // asset was created in an earlier calendar year and it has not been depreciated
                    // yet this calendar year. Assets created or already depreciated this year are
                    // skipped.
                    if (currentPostingPeriod != null &&
                        (DateTime.Today.Year - asset.CreatedDate.Year) > 0 &&
                        (previousDepreciation == null || previousDepreciation.CreatedDate.Year != DateTime.Today.Year))
                    {
                        Guid? parentJournalId = null;
                        // Both the accumulated depreciation account and the expense account must
                        // be set and non-empty. Otherwise the asset is skipped without a record or
                        // a journal, even though it qualified above.
                        if (asset.ItemRegisterAssetTypeAccumulatedDepreciationAccountId != null && asset.ItemRegisterAssetTypeAccumulatedDepreciationAccountId != Guid.Empty &&
                        (asset.ItemRegisterAssetTypeDepreciationExpenseAccountId != null && asset.ItemRegisterAssetTypeDepreciationExpenseAccountId != Guid.Empty))
                        {
                            #region depreciation calculation

                            var depreciationMethod = asset.ItemRegisterAssetTypeDepreciationMethod;
                            // The financial functions work in double, so the residual value and
                            // the opening book value are converted to double and the results are
                            // cast back to decimal.
                            var residualValue = Convert.ToDouble(asset.ResidualValue);
                            // Months of use in the year of acquisition. An asset created in March
                            // gives 10, and one created in December gives 1.
                            var noOfMonths = 13 - asset.CreatedDate.Month;

                            switch ((DepreciationMethod)depreciationMethod)
                            {
                                case DepreciationMethod.DecliningBalance:
                                    // Rate = 1 - (residual / opening)^(1 / useful life).
                                    assetDepreciation.DepreciationRate = (decimal)(1.0 - Math.Pow(residualValue / (double)asset.OpeningBookValue, (double)1 / asset.UsefulLife));
                                    // The period argument is the number of whole calendar years
                                    // since the asset's creation year. An asset created two
                                    // calendar years before today gives 2. This method also passes
                                    // the months of first-year use.
                                    assetDepreciation.DepreciationExpenses = (decimal)this._financialsService.DB((double)asset.OpeningBookValue, residualValue, asset.UsefulLife, (double)(DateTime.Today.Year - asset.CreatedDate.Year), noOfMonths);
                                    break;
                                case DepreciationMethod.DoubleDeclining:
                                    assetDepreciation.DepreciationExpenses = (decimal)this._financialsService.DDB((double)asset.OpeningBookValue, residualValue, asset.UsefulLife, (double)(DateTime.Today.Year - asset.CreatedDate.Year));
                                    // The rate is stored as a percentage. A useful life of 5 gives
                                    // 20, while the declining-balance rate above is a fraction.
                                    assetDepreciation.DepreciationRate = (decimal)((double)100 / asset.UsefulLife);
                                    break;
                                case DepreciationMethod.StraightLine:
                                    assetDepreciation.DepreciationExpenses = (decimal)this._financialsService.SLN((double)asset.OpeningBookValue, residualValue, asset.UsefulLife);
                                    assetDepreciation.DepreciationRate = (decimal)((double)100 / asset.UsefulLife);
                                    break;
                                case DepreciationMethod.SumYearDigits:
                                    assetDepreciation.DepreciationExpenses = (decimal)this._financialsService.SYD((double)asset.OpeningBookValue, residualValue, asset.UsefulLife, (double)(DateTime.Today.Year - asset.CreatedDate.Year));
                                    // For a useful life of 5, the denominator is 5 × 6 / 2 = 15.
                                    // In year 2 the rate is (5 − 2 + 1) / 15 = 4/15, about 0.2667,
                                    // computed in decimal.
                                    var denominator = (asset.UsefulLife * (asset.UsefulLife + 1)) / 2;
                                    assetDepreciation.DepreciationRate = (decimal)(asset.UsefulLife - (DateTime.Today.Year - asset.CreatedDate.Year) + 1) / denominator;
                                    break;
                                case DepreciationMethod.VariableDeclining:
                                    // The asset type factor is passed to VDB. No rate is set for
                                    // this method.
                                    assetDepreciation.DepreciationExpenses = (decimal)this._financialsService.VDB((double)asset.OpeningBookValue, residualValue, asset.UsefulLife, (double)(DateTime.Today.Year - asset.CreatedDate.Year), asset.ItemRegisterAssetTypeFactor);
                                    break;

                                // An unrecognised method leaves the expense and rate at the DTO
                                // defaults.
                                default:
                                    break;
                            }

                            // The depreciable cost is the opening value minus the residual value.
                            // An opening value of 1000 with a residual of 100 gives 900.
                            assetDepreciation.TotalDepreciableCost = asset.OpeningBookValue - asset.ResidualValue;
                            assetDepreciation.AccumulatedDepreciation = accumulatedDepreciation + assetDepreciation.DepreciationExpenses;
                            assetDepreciation.EndingBookValue = assetDepreciation.BeginningBookValue - assetDepreciation.DepreciationExpenses;

                            // A record and journal are produced only when the asset would not drop
                            // below its residual value. A beginning value of 250 with an expense
                            // of 200 and a residual of 100 gives 50 and is skipped.
                            if (assetDepreciation.EndingBookValue >= asset.ResidualValue)
                            {

                                var assetDepreciationItem = AssetDepreciationFactory.CreateAssetDepreciation(asset.Id, assetDepreciation.BeginningBookValue,
                                    assetDepreciation.TotalDepreciableCost, assetDepreciation.DepreciationRate,
                                    assetDepreciation.DepreciationExpenses, assetDepreciation.AccumulatedDepreciation,
                                    assetDepreciation.EndingBookValue);
                                assetDepreciations.Add(assetDepreciationItem);

                                var reference = string.Format("{0}:{1}->Asset Depreciation ({2}/{3})",
                                                        asset.TagNumber, assetDepreciation.Reference, 1, 1);
                                // The journal is dated today, has no parent journal and carries
                                // the depreciation expense as its amount.
                                var journal = Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg.JournalFactory.CreateJournal(
                                            parentJournalId, currentPostingPeriod.Id, asset.BranchId,
                                            null, assetDepreciation.DepreciationExpenses, asset.TagNumber, "Asset Depreciation", reference,
                                            moduleNavigationItemCode, (int)SystemTransactionCode.AssetDepreciation, DateTime.Today, serviceHeader);


                                // The accumulated depreciation account is passed first and the
                                // expense account second.
                                this._journalEntryPostingService.PerformDoubleEntry(journal, asset.ItemRegisterAssetTypeAccumulatedDepreciationAccountId ?? Guid.Empty, asset.ItemRegisterAssetTypeDepreciationExpenseAccountId ?? Guid.Empty,
                                                                                           null, null);
                                journals.Add(journal);
                            }

                            #endregion
                        }
                    }

                    assetDepreciation = null;
                }

                // References are handed out in list order from the number read earlier. If the
                // first free number is 8 and three records were built, they get 8, 9 and 10.
                if (assetDepreciations != null && assetDepreciations.Any())
                {
                    assetDepreciations.ForEach(assetItem =>
                    {
                        this._assetDepreciationRepository.Add(assetItem, serviceHeader);

                        // The reference is assigned after Add but before SaveChangesAsync, so the
                        // saved row carries it. The post-increment gives the first record the
                        // starting number.
                        assetItem.Reference = lastReferenceNumber++;
                    });
                }


                // When no asset qualified, nothing is added, the save reports zero rows and result
                // is false, so no journal is posted.
                result = await scope.SaveChangesAsync(serviceHeader) > 0;
            }

            // Posting runs after the scope has been disposed, and only when records were saved and
            // journals exist. The callback replaces result with the posting outcome.
            if (result && journals.Any())
            {
                #region perform journal posting

                this._journalEntryPostingService.BulkSave(serviceHeader, cb =>
                {
                    result = cb.RowCount > 0;
                }, journals);

                #endregion
            }

            return result;
        }

        /// <summary>
        /// Picks the record with the highest Reference, which the run assigns in rising order, as
        /// the newest one. Returns null for an asset that has never been depreciated. Disposal and
        /// custodian lookups depend on this.
        /// </summary>
        public async Task<AssetDepreciationDTO> FindLastAssetDepreciationByAssetIdAsync(Guid assetId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetDepreciationSpecifications.AssetDepreciationsByAssetId(assetId);
                var assetList = await this._assetDepreciationRepository.AllMatchingAsync<AssetDepreciationDTO>(specification, serviceHeader);

                return assetList.OrderByDescending(m => m.Reference).FirstOrDefault();
            }
        }

        /// <summary>
        /// Paged depreciation records filtered by text and date range, ordered by SequentialId.
        /// </summary>
        public async Task<PageCollectionInfo<AssetDepreciationDTO>> FindAssetDepreciationsAsync(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetDepreciationSpecifications.AssetDepreciationsWithDateRange(text, startDate, endDate);

                var sortOrder = new List<string>() { "SequentialId" };

                return await this._assetDepreciationRepository.AllMatchingPagedAsync<AssetDepreciationDTO>(specification, pageIndex, pageSize, sortOrder, true, serviceHeader);
            }
        }

        /// <summary>
        /// Returns all records for the asset, newest first by descending Reference.
        /// </summary>
        public async Task<List<AssetDepreciationDTO>> FindAssetDepreciationsAsync(Guid assetId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = AssetDepreciationSpecifications.AssetDepreciationsByAssetId(assetId);
                var sortOrder = new List<string>(); sortOrder.Add("SequentialId");
                var assetList = await this._assetDepreciationRepository.AllMatchingAsync<AssetDepreciationDTO>(specification, serviceHeader);

                return assetList.OrderByDescending(x => x.Reference).ToList();
            }
        }
    }
}
