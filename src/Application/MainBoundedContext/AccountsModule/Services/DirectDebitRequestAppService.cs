/*
 * Handles direct debit requests asynchronously. DirectDebitRequestDTO values go through
 * DirectDebitRequestFactory into entities, which are staged on the injected repository and
 * committed with SaveChangesAsync on a scope from the scope factory. Reads open a read-only scope
 * and fetch requests by id, in full, or in pages filtered by a specification and ordered by
 * SequentialId; the results are projected back to DTOs. Null DTOs and empty Guids lead to null or
 * false instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.DirectDebitRequestAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System.Threading.Tasks;
using Domain.Seedwork.Specification;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class DirectDebitRequestAppService : IDirectDebitRequestAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<DirectDebitRequest> _directDebitRequestRepository;

        /// <summary>
        /// Null dependencies fail here with ArgumentNullException, so the methods below use both
        /// fields without checks.
        /// </summary>
        public DirectDebitRequestAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<DirectDebitRequest> directDebitRequestRepository)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (directDebitRequestRepository == null) throw new ArgumentNullException("directDebitRequestRepository");
            _dbContextScopeFactory = dbContextScopeFactory;
            _directDebitRequestRepository = directDebitRequestRepository;
        }

        /// <summary>
        /// All twenty values the factory needs are copied from the DTO in one call. The projection
        /// back to a DTO waits for SaveChangesAsync to complete on the same scope. A null DTO skips
        /// the scope entirely and returns null.
        /// </summary>
        public async Task<DirectDebitRequestDTO> AddNewDirectDebitRequestAsync(DirectDebitRequestDTO directDebitRequestDTO, ServiceHeader serviceHeader)
        {
            if (directDebitRequestDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    var directDebitRequest = DirectDebitRequestFactory.CreateDirectDebitRequest(directDebitRequestDTO.CustomerAccountId, directDebitRequestDTO.ResultCode, directDebitRequestDTO.Reason, directDebitRequestDTO.Type, directDebitRequestDTO.Status, directDebitRequestDTO.Currency, directDebitRequestDTO.RefNumber, directDebitRequestDTO.DRAccount, directDebitRequestDTO.DRAmount, directDebitRequestDTO.CRAccount, directDebitRequestDTO.CRAmount, directDebitRequestDTO.PostingDate, directDebitRequestDTO.Narrative, directDebitRequestDTO.PolicyNo, directDebitRequestDTO.Inputter, directDebitRequestDTO.BranchNumber, directDebitRequestDTO.Comments, directDebitRequestDTO.Indicator, directDebitRequestDTO.UnpaidCode, directDebitRequestDTO.TransactionType);
                    _directDebitRequestRepository.Add(directDebitRequest, serviceHeader);
                    await dbContextScope.SaveChangesAsync(serviceHeader);

                    return directDebitRequest.ProjectedAs<DirectDebitRequestDTO>();
                }
            }
            return null;
        }

        /// <summary>
        /// A null DTO or an empty Id returns false before a scope is opened. When no stored request
        /// matches the Id, the method returns false without calling SaveChangesAsync. When one does
        /// match, a fresh entity built from the DTO is passed with the stored one to Merge. The
        /// result is then true whenever SaveChangesAsync returns a non-negative count.
        /// </summary>
        public async Task<bool> UpdateDirectDebitRequestAsync(DirectDebitRequestDTO directDebitRequestDTO, ServiceHeader serviceHeader)
        {
            if (directDebitRequestDTO == null || directDebitRequestDTO.Id == Guid.Empty)
                return false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var directDebitRequestToEdit = await _directDebitRequestRepository.GetAsync(directDebitRequestDTO.Id, serviceHeader);
                if (directDebitRequestToEdit != null)
                {
                    var directDebitRequest = DirectDebitRequestFactory.CreateDirectDebitRequest(directDebitRequestDTO.CustomerAccountId, directDebitRequestDTO.ResultCode, directDebitRequestDTO.Reason, directDebitRequestDTO.Type, directDebitRequestDTO.Status, directDebitRequestDTO.Currency, directDebitRequestDTO.RefNumber, directDebitRequestDTO.DRAccount, directDebitRequestDTO.DRAmount, directDebitRequestDTO.CRAccount, directDebitRequestDTO.CRAmount, directDebitRequestDTO.PostingDate, directDebitRequestDTO.Narrative, directDebitRequestDTO.PolicyNo, directDebitRequestDTO.Inputter, directDebitRequestDTO.BranchNumber, directDebitRequestDTO.Comments, directDebitRequestDTO.Indicator, directDebitRequestDTO.UnpaidCode, directDebitRequestDTO.TransactionType);
                    _directDebitRequestRepository.Merge(directDebitRequestToEdit, directDebitRequest, serviceHeader);

                    return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Loads every stored request, with no filter or paging. It returns null rather than an
        /// empty list when there are none.
        /// </summary>
        public async Task<List<DirectDebitRequestDTO>> FindDirectDebitRequestsAsync(ServiceHeader serviceHeader)
        {
            // The scope object is never referenced. The using block only keeps it open while the
            // repository query runs and disposes it afterwards.
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var directDebitRequestesCollection = await _directDebitRequestRepository.GetAllAsync(serviceHeader);

                if (directDebitRequestesCollection != null && directDebitRequestesCollection.Any())
                {
                    return directDebitRequestesCollection.ProjectedAsCollection<DirectDebitRequestDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Pages over the requests matched by the default specification, with SequentialId as the
        /// ordering field and false as the repository flag. The page is projected to DTOs and
        /// returned with the repository's ItemsCount. An empty page still yields a
        /// PageCollectionInfo.
        /// </summary>
        public async Task<PageCollectionInfo<DirectDebitRequestDTO>> FindDirectDebitRequestsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = DirectDebitRequestSpecifications.DefaultSpec();

                var defaultOrderingFields = new List<string> { "SequentialId" };

                var result = await _directDebitRequestRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, defaultOrderingFields, false, serviceHeader);

                if (result != null)
                {
                    var directDebitRequestDTOs = result.PageCollection.ProjectedAsCollection<DirectDebitRequestDTO>();
                    var itemsCount = result.ItemsCount;
                    return new PageCollectionInfo<DirectDebitRequestDTO>() { PageCollection = directDebitRequestDTOs, ItemsCount = itemsCount };
                }
                return null;
            }
        }

        /// <summary>
        /// Pages the same way as the overload above. Here status, the startDate to endDate range,
        /// the search text and directDebitRequestFilter are all handed to one specification
        /// builder, and this method applies no filtering of its own.
        /// </summary>
        public async Task<PageCollectionInfo<DirectDebitRequestDTO>> FindDirectDebitRequestsAsync(byte status, DateTime startDate, DateTime endDate, string text, int directDebitRequestFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var spec = DirectDebitRequestSpecifications.DirectDebitRequestesWithStatusDateAndFilter(status, startDate, endDate, text, directDebitRequestFilter);

                var defaultOrderingFields = new List<string> { "SequentialId" };

                var result = await _directDebitRequestRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, defaultOrderingFields, false, serviceHeader);

                if (result != null)
                {
                    var directDebitRequestDTOs = result.PageCollection.ProjectedAsCollection<DirectDebitRequestDTO>();
                    var itemsCount = result.ItemsCount;
                    return new PageCollectionInfo<DirectDebitRequestDTO>() { PageCollection = directDebitRequestDTOs, ItemsCount = itemsCount };
                }
                return null;
            }
        }

        /// <summary>
        /// An empty Guid returns null without a query. A request that is not found also returns
        /// null.
        /// </summary>
        public async Task<DirectDebitRequestDTO> FindDirectDebitRequestAsync(Guid directDebitRequestId, ServiceHeader serviceHeader)
        {
            if (directDebitRequestId == Guid.Empty) return null;
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var directDebitRequest = await _directDebitRequestRepository.GetAsync(directDebitRequestId, serviceHeader);
                if (directDebitRequest != null)
                {
                    return directDebitRequest.ProjectedAs<DirectDebitRequestDTO>();
                }
                return null;
            }
        }
    }
}
