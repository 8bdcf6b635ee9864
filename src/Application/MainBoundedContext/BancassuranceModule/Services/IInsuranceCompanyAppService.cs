/*
 * Declares the asynchronous contract for insurance companies: add, update, full listing, lookup by
 * id, and paged listing. Every member returns a Task and takes a ServiceHeader. This service has
 * no third-party notifiable query.
 */
namespace Application.MainBoundedContext.BancassuranceModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.BancassuranceModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IInsuranceCompanyAppService
    {
        Task<InsuranceCompanyDTO> AddInsuranceCompanyAsync(InsuranceCompanyDTO insuranceCompanyDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateInsuranceCompanyAsync(InsuranceCompanyDTO insuranceCompanyDTO, ServiceHeader serviceHeader);
        Task<List<InsuranceCompanyDTO>> FindInsuranceCompaniesAsync(ServiceHeader serviceHeader);
        Task<InsuranceCompanyDTO> FindInsuranceCompanyAsync(Guid insuranceCompanyId, ServiceHeader serviceHeader);
        /// <summary>
        /// There are two paged overloads: this one returns an unfiltered page, and the next narrows
        /// by text. Neither takes an integer filter.
        /// </summary>
        Task<PageCollectionInfo<InsuranceCompanyDTO>> FindInsuranceCompaniesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<InsuranceCompanyDTO>> FindInsuranceCompaniesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}
