/*
 * Declares a single lookup, the splits of a levy by the levy's id, which LevyAppService
 * implements.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface ILevyAppService
    {
        List<LevySplitDTO> FindLevySplits(Guid levyId, ServiceHeader serviceHeader);
    }
}
