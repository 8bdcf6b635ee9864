/*
 * Answers whether a customer has any delegate record by counting Delegate entities matched on
 * customer id inside a read-only DbContext scope. The entity is named through the DelegateEntity
 * alias because, with System imported, a bare Delegate would be ambiguous with System.Delegate.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.DelegateAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using DelegateEntity = Domain.MainBoundedContext.RegistryModule.Aggregates.DelegateAgg.Delegate;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public class DelegateAppService : IDelegateAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<DelegateEntity> _delegateRepository;

        public DelegateAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<DelegateEntity> delegateRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (delegateRepository == null)
                throw new ArgumentNullException("delegateRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _delegateRepository = delegateRepository;
        }

        public bool CustomerIsAdministrativeDelegate(Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Any count above zero gives true, so one matching record and several are treated
                // alike; none gives false.
                return _delegateRepository.AllMatchingCount(DelegateSpecifications.DelegateWithCustomerId(customerId), serviceHeader) > 0;
            }
        }
    }
}
