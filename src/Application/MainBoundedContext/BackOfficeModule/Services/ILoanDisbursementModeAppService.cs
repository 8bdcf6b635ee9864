/*
 * Declares the application-service contract for loan disbursement modes. A mode can be added or
 * updated on its own or together with a list of commission DTOs. Modes can be read as a full list,
 * a plain page, a text-filtered page, a single record, the default record or the record tied to a
 * savings product. The commissions of an existing mode can also be read and replaced through their
 * own methods, keyed by the mode's Guid.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ILoanDisbursementModeAppService
    {
        /// <summary>
        /// The single-DTO add returns a LoanDisbursementModeDTO, while the overload that also takes
        /// commissions returns only a bool. A caller that needs the stored mode back must use this
        /// form.
        /// </summary>
        LoanDisbursementModeDTO AddNewLoanDisbursementMode(LoanDisbursementModeDTO loanDisbursementModeDTO, ServiceHeader serviceHeader);
        bool AddNewLoanDisbursementMode(LoanDisbursementModeDTO loanDisbursementModeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);

        bool UpdateLoanDisbursementMode(LoanDisbursementModeDTO loanDisbursementModeDTO, ServiceHeader serviceHeader);
        bool UpdateLoanDisbursementMode(LoanDisbursementModeDTO loanDisbursementModeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);

        List<LoanDisbursementModeDTO> FindLoanDisbursementModes(ServiceHeader serviceHeader);
        /// <summary>
        /// pageIndex and pageSize select one page, and the result comes wrapped in
        /// PageCollectionInfo rather than as a plain list.
        /// </summary>
        PageCollectionInfo<LoanDisbursementModeDTO> FindLoanDisbursementModes(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<LoanDisbursementModeDTO> FindLoanDisbursementModes(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        LoanDisbursementModeDTO FindLoanDisbursementMode(Guid loanDisbursementModeId, ServiceHeader serviceHeader);
        LoanDisbursementModeDTO FindDefaultLoanDisbursementMode(ServiceHeader serviceHeader);
        LoanDisbursementModeDTO FindCachedDefaultLoanDisbursementMode(ServiceHeader serviceHeader);
        LoanDisbursementModeDTO FindLoanDisbursementModeWithSavingsProductId(Guid savingsProductId, ServiceHeader serviceHeader);
        List<CommissionDTO> FindCommissions(Guid loanDisbursementModeId, ServiceHeader serviceHeader);
        /// <summary>
        /// Keyed by the mode's Guid instead of a DTO, so commissions can be replaced without
        /// resending the mode itself.
        /// </summary>
        bool UpdateCommissions(Guid loanDisbursementModeId, List<CommissionDTO> commissions, ServiceHeader serviceHeader);
    }
}
