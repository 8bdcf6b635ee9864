using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.MorgueModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public partial class CommissionAppService
    {
        /// <summary>
        /// The tariffs of the commissions linked to each morgue service, each charge multiplied by the service's
        /// multiplier (once when it has none). The debit side is left to the caller.
        /// </summary>
        public List<TariffWrapper> ComputeTariffsByMorgueServices(List<MorgueServiceDTO> morgueServiceDTOs, decimal totalValue, ServiceHeader serviceHeader, bool useCache = false)
        {
            return (morgueServiceDTOs ?? new List<MorgueServiceDTO>())
                .SelectMany(x => ComputeTariffs(LinkedCommissionIds("MorgueServiceCommission", "morgueserviceid", x.Id, serviceHeader), totalValue, x.Multiplier > 0m ? (double)x.Multiplier : 1d, Guid.Empty, 0, null, serviceHeader))
                .ToList();
        }
    }
}
