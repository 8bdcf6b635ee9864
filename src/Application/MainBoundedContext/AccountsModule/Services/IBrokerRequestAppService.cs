/*
 * Defines a single lookup that returns the broker request identified by the given Guid, with the
 * caller's ServiceHeader.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IBrokerRequestAppService
    {
        BrokerRequestDTO FindBrokerRequest(Guid brokerRequestId, ServiceHeader serviceHeader);
    }
}
