/*
 * Declares the asynchronous contract for insurance types: add, update, full listing, lookup by id,
 * and paged listing with or without text. Every member returns a Task and takes a ServiceHeader.
 */
namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.BancassuranceModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IInsuranceTypeAppService
    {
        Task<InsuranceTypeDTO> AddInsuranceTypeAsync(InsuranceTypeDTO insuranceTypeDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateInsuranceTypeAsync(InsuranceTypeDTO insuranceTypeDTO, ServiceHeader serviceHeader);
        Task<List<InsuranceTypeDTO>> FindInsuranceTypesAsync(ServiceHeader serviceHeader);
        Task<InsuranceTypeDTO> FindInsuranceTypeAsync(Guid insuranceTypeId, ServiceHeader serviceHeader);
        /// <summary>
        /// This unfiltered page overload sits beside a text-filtered one, and there is no
        /// notifiable query here.
        /// </summary>
        Task<PageCollectionInfo<InsuranceTypeDTO>> FindInsuranceTypesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<InsuranceTypeDTO>> FindInsuranceTypesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
