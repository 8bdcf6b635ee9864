/*
 * Declares the in-house cheque operations. These add a list of cheques and find cheques whole or
 * paged, with optional text and date filters. They also find one cheque by id, find unprinted
 * cheques for a branch, whole or paged, and print one cheque.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public interface IInHouseChequeAppService
    {
        /// <summary>
        /// Both writes, adding and printing, take a module navigation item code next to the header,
        /// while the reads take only the header.
        /// </summary>
        bool AddNewInHouseCheques(List<InHouseChequeDTO> inHouseChequeDTOs, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        List<InHouseChequeDTO> FindInHouseCheques(ServiceHeader serviceHeader);

        PageCollectionInfo<InHouseChequeDTO> FindInHouseCheques(int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<InHouseChequeDTO> FindInHouseCheques(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<InHouseChequeDTO> FindInHouseCheques(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        InHouseChequeDTO FindInHouseCheque(Guid inHouseChequeId, ServiceHeader serviceHeader);

        /// <summary>
        /// Restricted to one branch and to cheques not yet printed, with a text filter; the paged
        /// overload below adds page index and size.
        /// </summary>
        List<InHouseChequeDTO> FindUnPrintedInHouseChequesByBranchId(Guid branchId, string text, ServiceHeader serviceHeader);

        PageCollectionInfo<InHouseChequeDTO> FindUnPrintedInHouseChequesByBranchId(Guid branchId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        bool PrintInHouseCheque(InHouseChequeDTO inHouseChequeDTO, int moduleNavigationItemCode, ServiceHeader serviceHeader);
    }
}
