/*
 * Reads savings products for the application layer, opening a read-only database scope around one
 * repository query whose results come back as SavingsProductDTO. A product is found by id, by
 * numeric code, or as the single unlocked default. FindCachedSavingsProduct wraps the id lookup in
 * the shared app cache for five minutes, keyed by application domain and product id.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class SavingsProductAppService : ISavingsProductAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<SavingsProduct> _savingsProductRepository;
        private readonly IAppCache _appCache;

        /// <summary>
        /// Every dependency is required; a null one throws ArgumentNullException naming the
        /// parameter.
        /// </summary>
        public SavingsProductAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<SavingsProduct> savingsProductRepository, IAppCache appCache)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (savingsProductRepository == null)
                throw new ArgumentNullException("savingsProductRepository");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _savingsProductRepository = savingsProductRepository;
            _appCache = appCache;
        }

        #region ISavingsProductAppService Members

        /// <summary>
        /// The branch is accepted for the callers' sake: a savings product is the same in every branch.
        /// </summary>
        public SavingsProductDTO FindSavingsProduct(Guid savingsProductId, Guid branchId, ServiceHeader serviceHeader)
        {
            // An empty id returns null at once, with no scope opened and no query run.
            if (savingsProductId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _savingsProductRepository.Get<SavingsProductDTO>(savingsProductId, serviceHeader);
            }
        }

        public SavingsProductDTO FindCachedSavingsProduct(Guid savingsProductId, Guid branchId, ServiceHeader serviceHeader)
        {
            // The key leaves out branchId, so one entry serves every branch of a domain: for
            // domain A and product P every caller shares key SavingsProduct_A_P. The entry expires
            // five minutes after it is added, so a change to the product may stay unseen on this
            // path for up to that long.
            return _appCache.GetOrAdd(string.Format("SavingsProduct_{0}_{1}", serviceHeader.ApplicationDomainName, savingsProductId), () => FindSavingsProduct(savingsProductId, branchId, serviceHeader), DateTimeOffset.Now.AddMinutes(5));
        }

        public SavingsProductDTO FindSavingsProduct(int savingsProductCode, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var savingsProductDTOs = _savingsProductRepository.AllMatching<SavingsProductDTO>(new DirectSpecification<SavingsProduct>(x => x.Code == savingsProductCode), serviceHeader);

                // When several products share a code, only the first one returned is used; no
                // match gives null.
                return savingsProductDTOs.Count > 0 ? savingsProductDTOs[0] : null;
            }
        }

        public SavingsProductDTO FindDefaultSavingsProduct(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var savingsProductDTOs = _savingsProductRepository.AllMatching<SavingsProductDTO>(new DirectSpecification<SavingsProduct>(x => x.IsDefault && !x.IsLocked), serviceHeader);

                // Exactly one unlocked default is required: with none, or with two such products,
                // the result is null rather than a pick between them.
                return savingsProductDTOs.Count == 1 ? savingsProductDTOs[0] : null;
            }
        }

        #endregion
    }
}
