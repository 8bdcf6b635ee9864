/*
 * Creates, updates and looks up transaction references asynchronously. Each operation opens its
 * own database context scope: a writable one for adds and updates, a read-only one for queries.
 * Entities are built through a factory with the lock state set explicitly from the DTO, and
 * results are returned as DTO projections.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.TransactionReferenceAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class TransactionReferenceAppService : ITransactionReferenceAppService
    {
        #region Fields
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<TransactionReference> _transactionReferenceRepository;
        #endregion

        #region Constructors
        public TransactionReferenceAppService(IDbContextScopeFactory dbContextScopeFactory,
                                              IRepository<TransactionReference> transactionReferenceRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (transactionReferenceRepository == null)
                throw new ArgumentNullException("transactionReferenceRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _transactionReferenceRepository = transactionReferenceRepository;
        }
        #endregion

        #region ITransactionReferenceAppService Members

        /// <summary>
        /// Projects the new entity after the awaited save, so the returned DTO carries any values
        /// assigned on save. A null DTO returns null without touching the database.
        /// </summary>
        public async Task<TransactionReferenceDTO> AddNewTransactionReferenceAsync(TransactionReferenceDTO transactionReferenceDTO, ServiceHeader serviceHeader)
        {
            if (transactionReferenceDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    var trRef = TransactionReferenceFactory.CreateTransactionReference(transactionReferenceDTO.Description);
                    if (transactionReferenceDTO.IsLocked)
                        trRef.Lock();
                    else
                        trRef.UnLock();
                    _transactionReferenceRepository.Add(trRef, serviceHeader);
                    await dbContextScope.SaveChangesAsync(serviceHeader);
                    return trRef.ProjectedAs<TransactionReferenceDTO>();
                }
            }
            return null;
        }

        /// <summary>
        /// A null DTO or an empty Id returns false before a scope is opened. A fresh entity is
        /// built from the DTO and merged onto the loaded one, so description and lock state come
        /// from the DTO. Any completed save counts as success, even one with zero changes.
        /// </summary>
        public async Task<bool> UpdateTransactionReferenceAsync(TransactionReferenceDTO transactionReferenceDTO, ServiceHeader serviceHeader)
        {
            if (transactionReferenceDTO != null && transactionReferenceDTO.Id != Guid.Empty)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    var local = await _transactionReferenceRepository.GetAsync(transactionReferenceDTO.Id, serviceHeader);
                    if (local != null)
                    {
                        var updated = TransactionReferenceFactory.CreateTransactionReference(transactionReferenceDTO.Description);
                        if (transactionReferenceDTO.IsLocked)
                            updated.Lock();
                        else
                            updated.UnLock();
                        _transactionReferenceRepository.Merge(local, updated, serviceHeader);
                        return await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                    }
                    else
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null rather than an empty list when there are no references.
        /// </summary>
        public async Task<List<TransactionReferenceDTO>> FindTransactionReferencesAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var trRefs = await _transactionReferenceRepository.GetAllAsync(serviceHeader);
                return trRefs != null && trRefs.Any() ? trRefs.ProjectedAsCollection<TransactionReferenceDTO>() : null;
            }
        }

        /// <summary>
        /// The full-text specification filters the references, and SequentialId orders the pages so
        /// they stay stable. Null comes back only when the repository returns no page info.
        /// </summary>
        public async Task<PageCollectionInfo<TransactionReferenceDTO>> FindTransactionReferencesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = TransactionReferenceSpecifications.FullText(text);
                var sortOrder = new List<string> { "SequentialId" };

                var trRefsInfo = await _transactionReferenceRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, sortOrder, true, serviceHeader);
                if (trRefsInfo != null)
                {
                    var trRefsDTO = trRefsInfo.PageCollection.ProjectedAsCollection<TransactionReferenceDTO>();
                    var total = trRefsInfo.ItemsCount;
                    return new PageCollectionInfo<TransactionReferenceDTO>() { PageCollection = trRefsDTO, ItemsCount = total };
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// An empty Guid or an unknown Id returns null.
        /// </summary>
        public async Task<TransactionReferenceDTO> FindTransactionReferenceAsync(Guid transactionReferenceId, ServiceHeader serviceHeader)
        {
            if (transactionReferenceId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var local = await _transactionReferenceRepository.GetAsync(transactionReferenceId, serviceHeader);
                    return local != null ? local.ProjectedAs<TransactionReferenceDTO>() : null;
                }
            }
            return null;
        }
        #endregion
    }
}
