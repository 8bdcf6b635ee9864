/*
 * Sets the collateral status of one customer document and saves it within a writable database
 * scope, reporting whether the update went through.
 */
using System;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CustomerDocumentAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public class CustomerDocumentAppService : ICustomerDocumentAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<CustomerDocument> _customerDocumentRepository;

        public CustomerDocumentAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<CustomerDocument> customerDocumentRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (customerDocumentRepository == null)
                throw new ArgumentNullException("customerDocumentRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _customerDocumentRepository = customerDocumentRepository;
        }

        public bool UpdateCollateralStatus(Guid customerDocumentId, byte collateralStatus, ServiceHeader serviceHeader)
        {
            // A writable scope, unlike the read-only ones elsewhere, so that SaveChanges below can
            // persist the change made to the loaded document.
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var customerDocument = _customerDocumentRepository.Get(customerDocumentId, serviceHeader);

                // A missing document returns false without saving anything.
                if (customerDocument == null)
                    return false;

                customerDocument.CollateralStatus = collateralStatus;

                // Any non-negative count from SaveChanges, including 0 when nothing changed, gives
                // true; the scope is disposed after the save.
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }
    }
}
