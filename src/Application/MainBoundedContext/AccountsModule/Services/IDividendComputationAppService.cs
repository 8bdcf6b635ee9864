/*
 * Declares two asynchronous lookups of dividend computations: all of one customer's computations
 * as a List, or a page filtered by text and dividendComputationFilter.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IDividendComputationAppService
    {
        Task<List<DividendComputationDTO>> FindDividendsComputationsAsync(Guid customerId, ServiceHeader serviceHeader);

        Task<PageCollectionInfo<DividendComputationDTO>> FindDividendsComputationsAsync(string text, int dividendComputationFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
