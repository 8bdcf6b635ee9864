/*
 * Looks up one broker request by id and returns it projected as a BrokerRequestDTO, reading inside
 * a read-only database context scope that lasts only for the call.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.BrokerRequestAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class BrokerRequestAppService : IBrokerRequestAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<BrokerRequest> _brokerRequestRepository;

        /// <summary>
        /// Both dependencies are required; a null one throws ArgumentNullException naming the
        /// missing argument.
        /// </summary>
        public BrokerRequestAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<BrokerRequest> brokerRequestRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (brokerRequestRepository == null)
                throw new ArgumentNullException("brokerRequestRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _brokerRequestRepository = brokerRequestRepository;
        }

        public BrokerRequestDTO FindBrokerRequest(Guid brokerRequestId, ServiceHeader serviceHeader)
        {
            // An empty id returns null at once, without opening a scope or touching the
            // repository.
            if (brokerRequestId == Guid.Empty)
                return null;

            // The read-only scope is disposed when the using block ends, after the projected DTO
            // has been read.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _brokerRequestRepository.Get<BrokerRequestDTO>(brokerRequestId, serviceHeader);
            }
        }
    }
}
