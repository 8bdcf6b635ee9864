/*
 * Declares posting period queries: the current period read directly or through a cache, a period
 * by id, and a check of whether a value date may be used given an override permission.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface IPostingPeriodAppService
    {
        PostingPeriodDTO FindCurrentPostingPeriod(ServiceHeader serviceHeader);

        PostingPeriodDTO FindCachedCurrentPostingPeriod(ServiceHeader serviceHeader);

        PostingPeriodDTO FindPostingPeriod(Guid postingPeriodId, ServiceHeader serviceHeader);

        bool EvaluateValueDateValidity(DateTime valueDate, bool valueDateOverridePermitted, ServiceHeader serviceHeader);
    }
}
