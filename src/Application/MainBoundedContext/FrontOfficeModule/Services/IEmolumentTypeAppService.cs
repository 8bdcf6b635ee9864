/*
 * Declares the application-layer contract for emolument types. Each type has its own lists of
 * commissions and savings products. Add and update each have an overload that takes the type alone
 * and one that also takes both lists. The lists can also be read or replaced on their own by
 * emolument type id. Paged lookup comes in synchronous and Task-returning forms.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public interface IEmolumentTypeAppService
    {
        EmolumentTypeDTO AddNewEmolumentType(EmolumentTypeDTO emolumentTypeDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Passes the commission and savings-product lists in the same call as the new type.
        /// </summary>
        EmolumentTypeDTO AddNewEmolumentType(EmolumentTypeDTO emolumentTypeDTO, List<CommissionDTO> commissionDTOs,List<SavingsProductDTO> savingsProductDTOs, ServiceHeader serviceHeader);


        bool UpdateEmolumentType(EmolumentTypeDTO emolumentTypeDTO, ServiceHeader serviceHeader);
        
        bool UpdateEmolumentType(EmolumentTypeDTO emolumentTypeDTO, List<CommissionDTO> commissionDTOs, List<SavingsProductDTO> savingsProductDTOs, ServiceHeader serviceHeader);

        List<EmolumentTypeDTO> FindEmolumentTypes(ServiceHeader serviceHeader);

        PageCollectionInfo<EmolumentTypeDTO> FindEmolumentTypes(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Task-returning twin of the paged overload above, with the same arguments.
        /// </summary>
        Task<PageCollectionInfo<EmolumentTypeDTO>> FindEmolumentTypesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<EmolumentTypeDTO> FindEmolumentTypes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        EmolumentTypeDTO FindEmolumentType(Guid emolumentTypeId, ServiceHeader serviceHeader);

        List<CommissionDTO> FindCommissions(Guid emolumentTypeId, ServiceHeader serviceHeader);

        /// <summary>
        /// Like UpdateSavingsProducts, this takes the owning type's id plus the full list and
        /// returns only a bool.
        /// </summary>
        bool UpdateCommissions(Guid emolumentTypeId, List<CommissionDTO> commissions, ServiceHeader serviceHeader);

        List<SavingsProductDTO> FindSavingsProducts(Guid emolumentTypeId, ServiceHeader serviceHeader);

        bool UpdateSavingsProducts(Guid emolumentTypeId, List<SavingsProductDTO> savingsProductDTOs, ServiceHeader serviceHeader);
    }
}
