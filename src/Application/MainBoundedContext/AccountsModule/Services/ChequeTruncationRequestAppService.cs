/*
 * Application service that adds, updates and queries cheque truncation requests, converting
 * between ChequeTruncationRequestDTO objects and the ChequeTruncationRequest domain entity. Each
 * operation opens its own DbContext scope from the injected factory. Writes use Create and commit
 * with SaveChangesAsync inside that scope, while the three find methods use CreateReadOnly and
 * never save. Incoming DTOs become entities through ChequeTruncationRequestFactory, and entities
 * are mapped back with ProjectedAs or ProjectedAsCollection. Bad input and empty lookups come back
 * as null or false rather than as exceptions.
 */
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChequeTruncationRequestAgg;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class ChequeTruncationRequestAppService : IChequeTruncationRequestAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<ChequeTruncationRequest> _chequeTruncationRequestRepository;

        public ChequeTruncationRequestAppService(IDbContextScopeFactory dbContextScopeFactory,
                        IRepository<ChequeTruncationRequest> chequeTruncationRequestRepository)
        {
            // Both dependencies are required; a null one fails construction at once instead of
            // failing later inside an operation.
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (chequeTruncationRequestRepository == null)
            {
                throw new ArgumentNullException("chequeTruncationRequestRepository");
            }

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._chequeTruncationRequestRepository = chequeTruncationRequestRepository;
        }

        public async Task<ChequeTruncationRequestDTO> AddNewChequeTruncationRequestAsync(ChequeTruncationRequestDTO chequeTruncationRequestDTO,
            ServiceHeader serviceHeader)
        {
            // A null DTO skips the database entirely and falls through to the null return below.
            if (chequeTruncationRequestDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    // The DTO's Id is not among the factory arguments, so any Id set by the caller
                    // is ignored for a new request.
                    var chequeTruncationRequest = ChequeTruncationRequestFactory.CreateChequeTruncationRequest(
                        chequeTruncationRequestDTO.CustomerAccountId, chequeTruncationRequestDTO.ResultCode, chequeTruncationRequestDTO.Reason
                        , chequeTruncationRequestDTO.Type, chequeTruncationRequestDTO.Status, chequeTruncationRequestDTO.Currency, chequeTruncationRequestDTO.RefNumber
                        , chequeTruncationRequestDTO.DRAccount, chequeTruncationRequestDTO.DRAmount, chequeTruncationRequestDTO.CRAccount, chequeTruncationRequestDTO.CRAmount
                        , chequeTruncationRequestDTO.PostingDate, chequeTruncationRequestDTO.Narrative, chequeTruncationRequestDTO.MICR, chequeTruncationRequestDTO.ChequeNumber
                        , chequeTruncationRequestDTO.Inputter, chequeTruncationRequestDTO.BranchNumber, chequeTruncationRequestDTO.Comments, chequeTruncationRequestDTO.Indicator
                        , chequeTruncationRequestDTO.UnpaidCode, chequeTruncationRequestDTO.TransactionType);

                    _chequeTruncationRequestRepository.Add(chequeTruncationRequest, serviceHeader);

                    // The save runs before the projection, so the returned DTO is built from the
                    // entity after the commit has completed.
                    await scope.SaveChangesAsync(serviceHeader);

                    return chequeTruncationRequest.ProjectedAs<ChequeTruncationRequestDTO>();
                }
            }

            // Reached only when the DTO is null; nothing has been written.
            return null;
        }

        public async Task<bool> UpdateChequeTruncationRequestAsync(ChequeTruncationRequestDTO chequeTruncationRequestDTO, ServiceHeader serviceHeader)
        {
            // A DTO whose Id is Guid.Empty returns false without opening a scope, because there is
            // no existing row to look up.
            if (chequeTruncationRequestDTO == null || chequeTruncationRequestDTO.Id == Guid.Empty)
            {
                return false;
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                var chequeTruncationRequest = await _chequeTruncationRequestRepository.GetAsync(chequeTruncationRequestDTO.Id, serviceHeader);

                if (chequeTruncationRequest != null)
                {
                    // A fresh entity is built from every DTO field and then handed to Merge
                    // together with the loaded entity, so the DTO must carry the complete set of
                    // values, not only the changed ones.
                    var updatedCheckBook = ChequeTruncationRequestFactory.CreateChequeTruncationRequest(
                        chequeTruncationRequestDTO.CustomerAccountId, chequeTruncationRequestDTO.ResultCode, chequeTruncationRequestDTO.Reason
                        , chequeTruncationRequestDTO.Type, chequeTruncationRequestDTO.Status, chequeTruncationRequestDTO.Currency, chequeTruncationRequestDTO.RefNumber
                        , chequeTruncationRequestDTO.DRAccount, chequeTruncationRequestDTO.DRAmount, chequeTruncationRequestDTO.CRAccount, chequeTruncationRequestDTO.CRAmount
                        , chequeTruncationRequestDTO.PostingDate, chequeTruncationRequestDTO.Narrative, chequeTruncationRequestDTO.MICR, chequeTruncationRequestDTO.ChequeNumber
                        , chequeTruncationRequestDTO.Inputter, chequeTruncationRequestDTO.BranchNumber, chequeTruncationRequestDTO.Comments, chequeTruncationRequestDTO.Indicator
                        , chequeTruncationRequestDTO.UnpaidCode, chequeTruncationRequestDTO.TransactionType);

                    _chequeTruncationRequestRepository.Merge(chequeTruncationRequest, updatedCheckBook, serviceHeader);
                    // Any completed save counts as success: a result of 0 changed rows still
                    // satisfies ">= 0" and yields true.
                    return (await scope.SaveChangesAsync(serviceHeader) >= 0);
                }

                // No request exists for the given Id, so nothing is merged or saved.
                return false;
            }
        }

        public async Task<List<ChequeTruncationRequestDTO>> FindChequeTruncationRequestsAsync(ServiceHeader serviceHeader)
        {
            // A read-only scope is enough because this query only reads.
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var listCheckBooks = await _chequeTruncationRequestRepository.GetAllAsync(serviceHeader);
                // An empty table yields null rather than an empty list, so callers must check for
                // null before iterating.
                if (listCheckBooks != null && listCheckBooks.Any())
                {
                    return listCheckBooks.ProjectedAsCollection<ChequeTruncationRequestDTO>();
                }
                return null;
            }
        }

        public async Task<PageCollectionInfo<ChequeTruncationRequestDTO>> FindChequeTruncationRequestsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                // The default specification is paged and ordered by the SequentialId key.
                var specification = ChequeTruncationRequestSpecifications.DefaultSpec();
                var OrderedKeys = new List<string> { "SequentialId" };
                var pageCollection = await _chequeTruncationRequestRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, OrderedKeys, false, serviceHeader);

                if (pageCollection != null)
                {
                    // Only the entities on the current page are mapped to DTOs; ItemsCount is
                    // carried over unchanged from the repository result.
                    var listChequeTruncationRequest = pageCollection.PageCollection.ProjectedAsCollection<ChequeTruncationRequestDTO>();
                    var itemsCount = pageCollection.ItemsCount;
                    var result = new PageCollectionInfo<ChequeTruncationRequestDTO>
                    {
                        PageCollection = listChequeTruncationRequest,
                        ItemsCount = itemsCount
                    };

                    return result;
                }
                // A null page collection from the repository is passed on as null instead of as an
                // empty page.
                return null;
            }
        }

        public async Task<PageCollectionInfo<ChequeTruncationRequestDTO>> FindChequeTruncationRequestsAsync(byte status, DateTime startDate, DateTime endDate, string text, int chequeTruncationRequestFilter,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                // The byte status is widened to int for the specification, so a status of 2 is
                // passed as 2. The date range, text and filter value go through unchanged.
                var specification = ChequeTruncationRequestSpecifications.ChequeTruncationRequestesWithStatusDateAndFilter((int)status, startDate, endDate, text, chequeTruncationRequestFilter);
                var OrderedKeys = new List<string> { "SequentialId" };
                var pageCollection = await _chequeTruncationRequestRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, OrderedKeys, false, serviceHeader);

                if (pageCollection != null)
                {
                    // The projection and count copy follow the same path as the unfiltered paged
                    // overload.
                    var listChequeTruncationRequest = pageCollection.PageCollection.ProjectedAsCollection<ChequeTruncationRequestDTO>();
                    var itemsCount = pageCollection.ItemsCount;
                    var result = new PageCollectionInfo<ChequeTruncationRequestDTO>
                    {
                        PageCollection = listChequeTruncationRequest,
                        ItemsCount = itemsCount
                    };

                    return result;
                }
                return null;
            }
        }
        public async Task<ChequeTruncationRequestDTO> FindChequeTruncationRequestAsync(Guid chequeTruncationRequestId, ServiceHeader serviceHeader)
        {
            // An empty Guid returns null without opening a scope or querying the repository.
            if (chequeTruncationRequestId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly())
                {
                    var chequeTruncationRequest = await _chequeTruncationRequestRepository.GetAsync(chequeTruncationRequestId, serviceHeader);
                    if (chequeTruncationRequest != null)
                    {
                        return chequeTruncationRequest.ProjectedAs<ChequeTruncationRequestDTO>();
                    }
                    // The Id was valid but matched no request, and that case also yields null.
                    return null;
                }
            }
            return null;
        }
    }
}
