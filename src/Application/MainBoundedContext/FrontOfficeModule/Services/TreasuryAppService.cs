/*
 * Looks up one treasury by id and returns it as a TreasuryDTO. The constructor refuses null
 * dependencies. Each call opens its own scope from CreateReadOnly, reads the entity through the
 * repository and projects it to the DTO before the scope is disposed. Nothing is saved here.
 */
using System;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TreasuryAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public class TreasuryAppService : ITreasuryAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Treasury> _treasuryRepository;

        /// <summary>
        /// Both dependencies are required; a null one throws ArgumentNullException naming that
        /// parameter, so FindTreasury never checks them.
        /// </summary>
        public TreasuryAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Treasury> treasuryRepository)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (treasuryRepository == null) throw new ArgumentNullException("treasuryRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _treasuryRepository = treasuryRepository;
        }

        public TreasuryDTO FindTreasury(Guid treasuryId, ServiceHeader serviceHeader)
        {
            // An empty id returns null at once, without opening a scope or calling the repository.
            if (treasuryId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _treasuryRepository.Get(treasuryId, serviceHeader).ProjectedAs<TreasuryDTO>();
            }
        }
    }
}
