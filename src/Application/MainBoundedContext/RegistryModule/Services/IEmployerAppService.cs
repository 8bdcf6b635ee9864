/*
 * Declares the application-service contract for employers: adding and updating them with or
 * without a list of disbursement factors, listing them in full, by page or by text search, looking
 * one up, and reading or updating the disbursement factors of a given employer on their own. Every
 * member takes a ServiceHeader. Both add overloads return an EmployerDTO, and the updates report
 * success as a bool.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IEmployerAppService
    {
        Task<EmployerDTO> AddNewEmployerAsync(EmployerDTO employerDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// This overload takes the employer's disbursement factors in the same call as the
        /// employer, where the other one takes only the EmployerDTO.
        /// </summary>
        Task<EmployerDTO> AddNewEmployerAsync(EmployerDTO employerDTO, List<EmployerDisbursementFactorDTO> employerDisbursementFactorDTOs, ServiceHeader serviceHeader);
        Task<bool> UpdateEmployerAsync(EmployerDTO employerDTO, ServiceHeader serviceHeader); 
        Task<bool> UpdateEmployerAsync(EmployerDTO employerDTO, List<EmployerDisbursementFactorDTO> employerDisbursementFactorDTOs, ServiceHeader serviceHeader);
        PageCollectionInfo<EmployerDTO> FindEmployers(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<EmployerDTO>> FindEmployersAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<EmployerDTO> FindEmployers(string text, int pageIndex, int pageSize, bool updateDepth, bool traverseTree, ServiceHeader serviceHeader);
        /// <summary>
        /// Alongside the identifier, the caller passes an evaluateAncestor flag with no default
        /// value.
        /// </summary>
        EmployerDTO FindEmployer(System.Guid employerId, bool evaluateAncestor, ServiceHeader serviceHeader);
        List<EmployerDTO> FindEmployers(ServiceHeader serviceHeader, bool updateDepth = false, bool traverseTree = true);
        List<EmployerDisbursementFactorDTO> FindEmployerDisbursementFactors(System.Guid employerId, ServiceHeader serviceHeader);
        /// <summary>
        /// Acts on the factors of an employer chosen by employerId, apart from the
        /// UpdateEmployerAsync overloads, and returns a bool.
        /// </summary>
        bool UpdateEmployerDisbursementFactors(System.Guid employerId, List<EmployerDisbursementFactorDTO> employerDisbursementFactors, ServiceHeader serviceHeader);
    }
}
