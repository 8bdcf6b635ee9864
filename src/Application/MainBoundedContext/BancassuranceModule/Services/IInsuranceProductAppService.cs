/*
 * Declares the asynchronous contract for insurance products: add, update, full listing, lookup by
 * id, and paged listing with or without a text search. Every member returns a Task and takes a
 * ServiceHeader.
 */
namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.BancassuranceModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IInsuranceProductAppService
    {
        Task<InsuranceProductDTO> AddInsuranceProductAsync(InsuranceProductDTO insuranceProductDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateInsuranceProductAsync(InsuranceProductDTO insuranceProductDTO, ServiceHeader serviceHeader);
        Task<List<InsuranceProductDTO>> FindInsuranceProductsAsync(ServiceHeader serviceHeader);
        Task<InsuranceProductDTO> FindInsuranceProductAsync(Guid insuranceProductId, ServiceHeader serviceHeader);
        /// <summary>
        /// There are two paged overloads, unfiltered here and text-filtered next. Neither takes an
        /// int filter or daysCap.
        /// </summary>
        Task<PageCollectionInfo<InsuranceProductDTO>> FindInsuranceProductsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<InsuranceProductDTO>> FindInsuranceProductsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
