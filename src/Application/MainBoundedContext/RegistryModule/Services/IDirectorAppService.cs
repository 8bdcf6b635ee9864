/*
 * Contract for asking whether a given customer has a director record.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IDirectorAppService
    {
        bool CustomerIsAdministrativeDirector(Guid customerId, ServiceHeader serviceHeader);
    }
}
