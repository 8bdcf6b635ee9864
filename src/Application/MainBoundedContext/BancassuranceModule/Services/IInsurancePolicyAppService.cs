/*
 * Declares the asynchronous contract for insurance policies. It covers add, update, full listing,
 * lookup by id, a third-party notifiable page and a text search with an integer filter. Every
 * member returns a Task and takes a ServiceHeader.
 */
namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.BancassuranceModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IInsurancePolicyAppService
    {
        Task<InsurancePolicyDTO> AddInsurancePolicyAsync(InsurancePolicyDTO insurancePolicyDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateInsurancePolicyAsync(InsurancePolicyDTO insurancePolicyDTO, ServiceHeader serviceHeader);
        Task<List<InsurancePolicyDTO>> FindInsurancePoliciesAsync(ServiceHeader serviceHeader);
        Task<InsurancePolicyDTO> FindInsurancePolicyAsync(Guid insurancePolicyId, ServiceHeader serviceHeader);
        /// <summary>
        /// Only pageSize and daysCap shape this page, with no pageIndex.
        /// </summary>
        Task<PageCollectionInfo<InsurancePolicyDTO>> FindThirdPartyNotifiableInsurancePoliciesAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);
        /// <summary>
        /// The policy filter is passed as an int, and the signature does not restrict its values.
        /// </summary>
        Task<PageCollectionInfo<InsurancePolicyDTO>> FindInsurancePoliciesAsync(string text, int insurancePolicyFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
