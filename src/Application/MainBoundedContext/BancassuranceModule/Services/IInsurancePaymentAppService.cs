/*
 * Declares the asynchronous contract for insurance payments, matching the claim service's shape.
 * It covers add, update, full listing, lookup by id, a third-party notifiable page and a filtered
 * text search. Every member returns a Task and takes a ServiceHeader.
 */
namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.BancassuranceModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IInsurancePaymentAppService
    {
        Task<InsurancePaymentDTO> AddInsurancePaymentAsync(InsurancePaymentDTO insurancePaymentDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateInsurancePaymentAsync(InsurancePaymentDTO insurancePaymentDTO, ServiceHeader serviceHeader);
        Task<List<InsurancePaymentDTO>> FindInsurancePaymentsAsync(ServiceHeader serviceHeader);
        Task<InsurancePaymentDTO> FindInsurancePaymentAsync(Guid insurancePaymentId, ServiceHeader serviceHeader);
        /// <summary>
        /// The result is sized by pageSize and daysCap alone, with no pageIndex to step through
        /// pages.
        /// </summary>
        Task<PageCollectionInfo<InsurancePaymentDTO>> FindThirdPartyNotifiableInsurancePaymentsAsync(int pageSize, int daysCap, ServiceHeader serviceHeader);
        /// <summary>
        /// The payment filter is a bare int next to text, pageIndex and pageSize.
        /// </summary>
        Task<PageCollectionInfo<InsurancePaymentDTO>> FindInsurancePaymentsAsync(string text, int insurancePaymentFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
