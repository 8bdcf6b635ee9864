/*
 * Looks up one bank linkage by id and returns it as a BankLinkageDTO. The constructor refuses null
 * dependencies. Each call opens its own scope from CreateReadOnly, reads the entity through the
 * repository and projects it to the DTO before that scope is disposed. Nothing is saved here.
 */
using System;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankLinkageAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public class BankLinkageAppService : IBankLinkageAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<BankLinkage> _bankLinkageRepository;

        /// <summary>
        /// Both dependencies are required; a null one throws ArgumentNullException naming that
        /// parameter, so FindBankLinkage never has to check them.
        /// </summary>
        public BankLinkageAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<BankLinkage> bankLinkageRepository)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (bankLinkageRepository == null) throw new ArgumentNullException("bankLinkageRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _bankLinkageRepository = bankLinkageRepository;
        }

        public BankLinkageDTO FindBankLinkage(Guid bankLinkageId, ServiceHeader serviceHeader)
        {
            // An empty id returns null at once, without opening a scope or calling the repository.
            if (bankLinkageId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _bankLinkageRepository.Get(bankLinkageId, serviceHeader).ProjectedAs<BankLinkageDTO>();
            }
        }
    }
}
