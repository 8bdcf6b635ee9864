/*
 * Adds the morgue-service tariff computation to the partial ICommissionAppService. Because partial
 * declarations merge into one interface, every implementation must also provide this method.
 */
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.MorgueModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public partial interface ICommissionAppService
    {
        List<TariffWrapper> ComputeTariffsByMorgueServices(List<MorgueServiceDTO> morgueServiceDTOs, decimal totalValue, ServiceHeader serviceHeader, bool useCache = false);
    }
}
