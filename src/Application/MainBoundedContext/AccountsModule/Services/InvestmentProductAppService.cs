/*
 * Reads investment products and their exemptions. Each read runs inside a read-only DbContext
 * scope from the injected factory, and the repositories map rows straight to DTOs. A by-id read
 * can also go through a LazyCache IAppCache, keyed by application domain and product id, which
 * keeps the result for five minutes. LoanProductAppService uses both the plain and the cached
 * by-id reads.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.InvestmentProductAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class InvestmentProductAppService : IInvestmentProductAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<InvestmentProduct> _investmentProductRepository;
        private readonly IRepository<InvestmentProductExemption> _investmentProductExemptionRepository;
        private readonly IAppCache _appCache;

        public InvestmentProductAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<InvestmentProduct> investmentProductRepository, IRepository<InvestmentProductExemption> investmentProductExemptionRepository, IAppCache appCache)
        {
            // Every dependency is checked at construction, so none of the methods below has to
            // null-check its fields.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (investmentProductRepository == null)
                throw new ArgumentNullException("investmentProductRepository");
            if (investmentProductExemptionRepository == null)
                throw new ArgumentNullException("investmentProductExemptionRepository");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _investmentProductRepository = investmentProductRepository;
            _investmentProductExemptionRepository = investmentProductExemptionRepository;
            _appCache = appCache;
        }

        #region IInvestmentProductAppService Members

        public InvestmentProductDTO FindInvestmentProduct(Guid investmentProductId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without opening a scope. FindCachedInvestmentProduct and
            // the appraisal lookups in LoanProductAppService pass through this same guard.
            if (investmentProductId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _investmentProductRepository.Get<InvestmentProductDTO>(investmentProductId, serviceHeader);
            }
        }

        public InvestmentProductDTO FindCachedInvestmentProduct(Guid investmentProductId, ServiceHeader serviceHeader)
        {
            // The key joins the header's ApplicationDomainName with the product id; for example,
            // domain tenant1 and id G give InvestmentProduct_tenant1_G, so each application domain
            // keeps its own entry. The expiry is fixed at five minutes after the call that fills
            // the entry, so a changed product can show its old values for up to that long.
            return _appCache.GetOrAdd(string.Format("InvestmentProduct_{0}_{1}", serviceHeader.ApplicationDomainName, investmentProductId), () => FindInvestmentProduct(investmentProductId, serviceHeader), DateTimeOffset.Now.AddMinutes(5));
        }

        public InvestmentProductDTO FindInvestmentProduct(int investmentProductCode, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Matches on the code with AllMatching rather than a single get. If several
                // products share a code, the first one the repository returns wins; if none
                // matches, the result is null.
                var investmentProductDTOs = _investmentProductRepository.AllMatching<InvestmentProductDTO>(new DirectSpecification<InvestmentProduct>(x => x.Code == investmentProductCode), serviceHeader);

                return investmentProductDTOs.Count > 0 ? investmentProductDTOs[0] : null;
            }
        }

        public List<InvestmentProductExemptionDTO> FindInvestmentProductExemptions(Guid investmentProductId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Unlike FindInvestmentProduct, there is no empty-id guard here, so the query runs
                // for any id given.
                return _investmentProductExemptionRepository.AllMatching<InvestmentProductExemptionDTO>(new DirectSpecification<InvestmentProductExemption>(x => x.InvestmentProductId == investmentProductId), serviceHeader);
            }
        }

        #endregion
    }
}
