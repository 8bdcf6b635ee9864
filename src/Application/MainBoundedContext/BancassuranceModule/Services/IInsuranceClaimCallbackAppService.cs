/*
 * Declares the asynchronous contract for insurance claim callbacks, following the same shape as
 * the claim service. It covers add, update, full listing and lookup by id, plus two paged queries.
 * Every member returns a Task and takes a ServiceHeader.
 */
namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.BancassuranceModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IInsuranceClaimCallbackAppService
    {
        Task<InsuranceClaimCallbackDTO> AddInsuranceClaimCallbackAsync(InsuranceClaimCallbackDTO insuranceClaimCallbackDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateInsuranceClaimCallbackAsync(InsuranceClaimCallbackDTO insuranceClaimCallbackDTO, ServiceHeader serviceHeader);
        Task<List<InsuranceClaimCallbackDTO>> FindInsuranceClaimCallbacksAsync(ServiceHeader serviceHeader);
        Task<InsuranceClaimCallbackDTO> FindInsuranceClaimCallbackAsync(Guid insuranceClaimCallbackId, ServiceHeader serviceHeader);
        /// <summary>
        /// Unlike the search below, this query has no pageIndex, so each call supplies only
        /// pageSize and daysCap.
        /// </summary>
        Task<PageCollectionInfo<InsuranceClaimCallbackDTO>> FindThirdPartyNotifiableInsuranceClaimCallbacksAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);
        /// <summary>
        /// The callback filter is a raw int, and text, pageIndex and pageSize narrow and page the
        /// result.
        /// </summary>
        Task<PageCollectionInfo<InsuranceClaimCallbackDTO>> FindInsuranceClaimCallbacksAsync(string text, int insuranceClaimCallbackFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
