/*
 * Answers whether a customer has any director record by counting Director entities matched on
 * customer id inside a read-only DbContext scope; null dependencies are rejected in the
 * constructor.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.DirectorAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public class DirectorAppService : IDirectorAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Director> _directorRepository;

        public DirectorAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Director> directorRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (directorRepository == null)
                throw new ArgumentNullException("directorRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _directorRepository = directorRepository;
        }

        public bool CustomerIsAdministrativeDirector(Guid customerId, ServiceHeader serviceHeader)
        {
            // The scope is read-only because the method only counts and never saves.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // One match or several both return true; only a count of zero returns false.
                return _directorRepository.AllMatchingCount(DirectorSpecifications.DirectorWithCustomerId(customerId), serviceHeader) > 0;
            }
        }
    }
}
