/*
 * Contract for asking whether a given customer has a delegate record.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IDelegateAppService
    {
        bool CustomerIsAdministrativeDelegate(Guid customerId, ServiceHeader serviceHeader);
    }
}
