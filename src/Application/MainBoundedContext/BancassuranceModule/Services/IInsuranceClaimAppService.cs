/*
 * Declares the asynchronous contract for insurance claims. Each member returns a Task and takes a
 * ServiceHeader. Callers can add or update a claim, fetch all claims or one claim by id, and read
 * paged results. There are two paged queries: a third-party notifiable query bounded by pageSize
 * and daysCap, and a text search narrowed by an integer filter.
 */
namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.BancassuranceModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IInsuranceClaimAppService
    {
        Task<InsuranceClaimDTO> AddInsuranceClaimAsync(InsuranceClaimDTO insuranceClaimDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateInsuranceClaimAsync(InsuranceClaimDTO insuranceClaimDTO, ServiceHeader serviceHeader);
        Task<List<InsuranceClaimDTO>> FindInsuranceClaimsAsync(ServiceHeader serviceHeader);
        Task<InsuranceClaimDTO> FindInsuranceClaimAsync(Guid insuranceClaimId, ServiceHeader serviceHeader);
        /// <summary>
        /// This query takes a page size and daysCap but no pageIndex or text.
        /// </summary>
        Task<PageCollectionInfo<InsuranceClaimDTO>> FindThirdPartyNotifiableInsuranceClaimsAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);
        /// <summary>
        /// The filter is passed as a plain int, so its allowed values are not fixed by this
        /// signature.
        /// </summary>
        Task<PageCollectionInfo<InsuranceClaimDTO>> FindInsuranceClaimsAsync(string text, int insuranceClaimFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
