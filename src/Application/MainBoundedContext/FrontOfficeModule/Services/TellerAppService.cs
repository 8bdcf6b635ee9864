/*
 * Looks up one teller by id and returns it as a TellerDTO. The constructor refuses null
 * dependencies. Each call opens its own scope from CreateReadOnly, reads the entity through the
 * repository and projects it to the DTO before the scope is disposed. Nothing is saved here.
 */
using System;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TellerAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public class TellerAppService : ITellerAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Teller> _tellerRepository;

        /// <summary>
        /// Both dependencies are required; a null one throws ArgumentNullException naming that
        /// parameter, so FindTeller never checks them.
        /// </summary>
        public TellerAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Teller> tellerRepository)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (tellerRepository == null) throw new ArgumentNullException("tellerRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _tellerRepository = tellerRepository;
        }

        public TellerDTO FindTeller(Guid tellerId, ServiceHeader serviceHeader)
        {
            // An empty id returns null at once, without opening a scope or calling the repository.
            if (tellerId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _tellerRepository.Get(tellerId, serviceHeader).ProjectedAs<TellerDTO>();
            }
        }
    }
}
