/*
 * Declares the application-service contract for loan repayment modes. Modes can be added, updated,
 * listed in full, paged with or without a text filter, and read singly. A default mode is looked
 * up for a given employer and loan product. Each mode's list of mappings is read and replaced by
 * the mode's Guid.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ILoanRepaymentModeAppService
    {
        LoanRepaymentModeDTO AddNewLoanRepaymentMode(LoanRepaymentModeDTO loanRepaymentModeDTO, ServiceHeader serviceHeader);

        bool UpdateLoanRepaymentMode(LoanRepaymentModeDTO loanRepaymentModeDTO, ServiceHeader serviceHeader);

        List<LoanRepaymentModeDTO> FindLoanRepaymentModes(ServiceHeader serviceHeader);
        PageCollectionInfo<LoanRepaymentModeDTO> FindLoanRepaymentModes(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<LoanRepaymentModeDTO> FindLoanRepaymentModes(String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        LoanRepaymentModeDTO FindLoanRepaymentMode(Guid loanRepaymentModeId, ServiceHeader serviceHeader);
        /// <summary>
        /// Keyed by an employer and loan product Guid pair, unlike the single-record lookup above,
        /// which takes the mode's own Guid.
        /// </summary>
        LoanRepaymentModeDTO FindDefaultLoanRepaymentMode(Guid employerId, Guid loanProductId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the whole mapping list for one mode at once and reports the outcome only as a
        /// bool.
        /// </summary>
        bool UpdateLoanRepaymentModeMappings(Guid loanRepaymentModeId, List<LoanRepaymentModeMappingDTO> loanRepaymentModeMappingCollection, ServiceHeader serviceHeader);
        List<LoanRepaymentModeMappingDTO> FindLoanRepaymentModeMappings(Guid loanRepaymentModeId, ServiceHeader serviceHeader);
    }
}
