/*
 * Turns DirectDebitRequestLogDTO data into domain entities through DirectDebitRequestLogFactory,
 * stores them through a repository, and projects stored entities back to DTOs for single, full and
 * paged reads. Every method opens its own scope from the injected factory and disposes it before
 * returning. Add and update use writable scopes, and queries use read-only ones. Repository calls
 * only register work, and nothing is written until the scope's SaveChangesAsync runs, so that call
 * must come last inside the same using block. Invalid input, such as a null DTO or an empty Guid,
 * gets null or false back instead of an exception.
 */
namespace Application.MainBoundedContext.AccountsModule.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Valrezo.EntityFramework.Interfaces;

    using Infrastructure.Crosscutting.Framework.Utils;

    using Domain.Seedwork;
    using Domain.MainBoundedContext.AccountsModule.Aggregates.DirectDebitRequestLogAgg;

    using DTOs = Application.MainBoundedContext.DTO.AccountsModule;

    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.Extensions;

    public class DirectDebitRequestLogAppService : IDirectDebitRequestLogAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<DirectDebitRequestLog> _directDebitRequestLogRepository;
        /// <summary>
        /// Rejects null dependencies with ArgumentNullException, so every other method can use both
        /// fields without checking them again.
        /// </summary>
        public DirectDebitRequestLogAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<DirectDebitRequestLog> directDebitRequestLogRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (directDebitRequestLogRepository == null)
                throw new ArgumentNullException("directDebitRequestLogRepository");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._directDebitRequestLogRepository = directDebitRequestLogRepository;
        }
        public async Task<DTOs.DirectDebitRequestLogDTO> AddNewDirectDebitRequestLogAsync(DTOs.DirectDebitRequestLogDTO directDebitRequestLogDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null before any scope is opened, so nothing touches storage.
            if (directDebitRequestLogDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // The DTO's Id is not among the arguments, so the new entity's identity comes from
                // the factory rather than the caller.
                var directDebitRequestLog = DirectDebitRequestLogFactory.CreateDirectDebitRequestLog(
                        directDebitRequestLogDTO.CustomerAccountId, directDebitRequestLogDTO.Amount,
                        directDebitRequestLogDTO.CancelledBy, directDebitRequestLogDTO.CollectionType, directDebitRequestLogDTO.DateCancelled,
                        directDebitRequestLogDTO.DateOfEntry, directDebitRequestLogDTO.DueDate, directDebitRequestLogDTO.EndDate,
                        directDebitRequestLogDTO.Frequency, directDebitRequestLogDTO.Inputter, directDebitRequestLogDTO.IsCancelled, directDebitRequestLogDTO.TransactionId,
                        directDebitRequestLogDTO.OriginatorBankCode, directDebitRequestLogDTO.OriginatorBranchCode, directDebitRequestLogDTO.OriginatorAccount,
                        directDebitRequestLogDTO.OriginatorCode, directDebitRequestLogDTO.PayerName, directDebitRequestLogDTO.PayerBankCode,
                        directDebitRequestLogDTO.PayerBranchCode, directDebitRequestLogDTO.PayerAccountNo, directDebitRequestLogDTO.PayerMobileNumber,
                        directDebitRequestLogDTO.Reference, directDebitRequestLogDTO.VerifiedBy, directDebitRequestLogDTO.Policy1,
                        directDebitRequestLogDTO.Policy2, directDebitRequestLogDTO.ReasonCancelled, directDebitRequestLogDTO.StartDate,
                        directDebitRequestLogDTO.Status, directDebitRequestLogDTO.LoanRef, directDebitRequestLogDTO.MISAccountNumber,
                        directDebitRequestLogDTO.MISAccountDetails);

                // Add only registers the insert with the scope; the row is written by the save
                // below.
                this._directDebitRequestLogRepository.Add(directDebitRequestLog, serviceHeader);

                // If the save throws, the exception reaches the caller and no DTO is returned; on
                // success the projection below reflects the entity as saved.
                await scope.SaveChangesAsync(serviceHeader);

                return directDebitRequestLog.ProjectedAs<DTOs.DirectDebitRequestLogDTO>();
            }
        }

        public async Task<bool> UpdateDirectDebitRequestLogAsync(DTOs.DirectDebitRequestLogDTO directDebitRequestLogDTO, ServiceHeader serviceHeader)
        {
            // An empty Id cannot locate a record, so the method answers false instead of querying.
            if (directDebitRequestLogDTO == null || directDebitRequestLogDTO.Id == Guid.Empty)
                return false;

            using (var scope = this._dbContextScopeFactory.Create())
            {
                // The stored record is loaded inside the same writable scope that will save the
                // merge; a missing record falls through to return false.
                var directDebitRequestLog = await this._directDebitRequestLogRepository.GetAsync(directDebitRequestLogDTO.Id, serviceHeader);

                if (directDebitRequestLog != null)
                {
                    // The freshly built entity is never added to the repository; it serves only as
                    // the source of new values passed to Merge with the stored one.
                    var updated = DirectDebitRequestLogFactory.CreateDirectDebitRequestLog(
                        directDebitRequestLogDTO.CustomerAccountId, directDebitRequestLogDTO.Amount,
                        directDebitRequestLogDTO.CancelledBy, directDebitRequestLogDTO.CollectionType, directDebitRequestLogDTO.DateCancelled,
                        directDebitRequestLogDTO.DateOfEntry, directDebitRequestLogDTO.DueDate, directDebitRequestLogDTO.EndDate,
                        directDebitRequestLogDTO.Frequency, directDebitRequestLogDTO.Inputter, directDebitRequestLogDTO.IsCancelled, directDebitRequestLogDTO.TransactionId,
                        directDebitRequestLogDTO.OriginatorBankCode, directDebitRequestLogDTO.OriginatorBranchCode, directDebitRequestLogDTO.OriginatorAccount,
                        directDebitRequestLogDTO.OriginatorCode, directDebitRequestLogDTO.PayerName, directDebitRequestLogDTO.PayerBankCode,
                        directDebitRequestLogDTO.PayerBranchCode, directDebitRequestLogDTO.PayerAccountNo, directDebitRequestLogDTO.PayerMobileNumber,
                        directDebitRequestLogDTO.Reference, directDebitRequestLogDTO.VerifiedBy, directDebitRequestLogDTO.Policy1,
                        directDebitRequestLogDTO.Policy2, directDebitRequestLogDTO.ReasonCancelled, directDebitRequestLogDTO.StartDate,
                        directDebitRequestLogDTO.Status, directDebitRequestLogDTO.LoanRef, directDebitRequestLogDTO.MISAccountNumber,
                        directDebitRequestLogDTO.MISAccountDetails);

                    this._directDebitRequestLogRepository.Merge(directDebitRequestLog, updated, serviceHeader);

                    // SaveChangesAsync returns a count, and any count of zero or more gives true.
                    // For example, a save that changes 0 rows still reports success, so true means
                    // the save completed without throwing, not that a row changed.
                    return await scope.SaveChangesAsync(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when the repository has no records, so callers
        /// must check for null before enumerating.
        /// </summary>
        public async Task<List<DTOs.DirectDebitRequestLogDTO>> FindDirectDebitRequestLogsAsync(ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var directDebitRequestLogs = await this._directDebitRequestLogRepository.GetAllAsync(serviceHeader);

                if (directDebitRequestLogs != null && directDebitRequestLogs.Any())
                    return directDebitRequestLogs.ProjectedAsCollection<DTOs.DirectDebitRequestLogDTO>();

                return null;
            }
        }

        /// <summary>
        /// Unfiltered paged query that takes every record matching DefaultSpec and sorts by
        /// SequentialId; null means the repository returned no page object.
        /// </summary>
        public async Task<PageCollectionInfo<DTOs.DirectDebitRequestLogDTO>> FindDirectDebitRequestLogsAsync(int pageIndex,
            int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var spec = DirectDebitRequestLogSpecifications.DefaultSpec();

                // The sort key is given as a property name string, so renaming SequentialId on the
                // entity requires changing this literal.
                var sortings = new List<string>() { "SequentialId" };

                var pagedCategoryCollection = await this._directDebitRequestLogRepository.AllMatchingPagedAsync(spec,
                    pageIndex, pageSize, sortings, false, serviceHeader);

                if (pagedCategoryCollection != null)
                {
                    // Only the entities of the requested page are projected. ItemsCount is copied
                    // unchanged from the repository result and is not recounted from the page, so
                    // callers still see the total across all pages.
                    var projectedPagedDirectDebitRequestLogCollection = pagedCategoryCollection.PageCollection.ProjectedAsCollection<DTOs.DirectDebitRequestLogDTO>();

                    var pagedDirectDebitRequestLogCollection = new PageCollectionInfo<DTOs.DirectDebitRequestLogDTO>()
                    {
                        PageCollection = projectedPagedDirectDebitRequestLogCollection,
                        ItemsCount = pagedCategoryCollection.ItemsCount
                    };

                    return pagedDirectDebitRequestLogCollection;
                }

                return null;
            }
        }

        /// <summary>
        /// Same flow as the unfiltered paged overload, except that the specification is built from
        /// the date range, search text and filter code.
        /// </summary>
        public async Task<PageCollectionInfo<DTOs.DirectDebitRequestLogDTO>> FindDirectDebitRequestLogsAsync(DateTime startDate, DateTime endDate,
            string text, int directDebitRequestLogFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var spec = DirectDebitRequestLogSpecifications.DirectDebitRequestLogesWithStatusDateAndFilter(startDate, endDate, text, directDebitRequestLogFilter);

                var sortings = new List<string>() { "SequentialId" };

                var pagedCategoryCollection = await this._directDebitRequestLogRepository.AllMatchingPagedAsync(spec,
                    pageIndex, pageSize, sortings, false, serviceHeader);

                if (pagedCategoryCollection != null)
                {
                    var projectedPagedDirectDebitRequestLogCollection = pagedCategoryCollection.PageCollection.ProjectedAsCollection<DTOs.DirectDebitRequestLogDTO>();

                    var pagedDirectDebitRequestLogCollection = new PageCollectionInfo<DTOs.DirectDebitRequestLogDTO>()
                    {
                        PageCollection = projectedPagedDirectDebitRequestLogCollection,
                        ItemsCount = pagedCategoryCollection.ItemsCount
                    };

                    return pagedDirectDebitRequestLogCollection;
                }

                return null;
            }
        }

        /// <summary>
        /// Looks up one log by Id; an empty Guid returns null at once without opening a scope.
        /// </summary>
        public async Task<DTOs.DirectDebitRequestLogDTO> FindDirectDebitRequestLogAsync(Guid directDebitRequestLogId, ServiceHeader serviceHeader)
        {
            if (directDebitRequestLogId == Guid.Empty)
                return null;

            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var directDebitRequestLog = await this._directDebitRequestLogRepository.GetAsync(directDebitRequestLogId, serviceHeader);

                if (directDebitRequestLog != null)
                    return directDebitRequestLog.ProjectedAs<DTOs.DirectDebitRequestLogDTO>();

                return null;
            }
        }
    }
}
