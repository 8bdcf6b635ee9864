/*
 * Declares loan case operations: creating a case from a guarantor or from a reschedule request,
 * and finding cases by id, customer, product, status set or auxiliary condition. It also covers
 * reading or replacing a case's attached loans, repayments and deductions.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ILoanCaseAppService
    {
        /// <summary>
        /// Both creation overloads return the stored case as re-read after saving, or null when a
        /// required input is missing.
        /// </summary>
        LoanCaseDTO AddNewLoanCase(LoanGuarantorDTO loanGuarantorDTO, LoanProductDTO loanProductDTO, int termInMonths, decimal loanAmount, string remarks, string reference, ServiceHeader serviceHeader);

        LoanCaseDTO AddNewLoanCase(LoanRescheduleRequestDTO loanRescheduleRequestDTO, ServiceHeader serviceHeader);

        LoanCaseDTO FindLoanCase(Guid loanCaseId, ServiceHeader serviceHeader);

        List<LoanCaseDTO> FindLoanCasesByCustomerIdInProcess(Guid customerId, ServiceHeader serviceHeader);

        List<LoanCaseDTO> FindLoanCasesByCustomerIdAndLoanProductId(Guid customerId, Guid loanProductId, int[] loanCaseStatuses, ServiceHeader serviceHeader);

        List<LoanCaseDTO> FindLoanCasesByCustomerIdAndLoanProductIdAndAuxiliaryLoanCondition(Guid customerId, Guid loanProductId, int auxiliaryLoanCondition, ServiceHeader serviceHeader);

        List<AttachedLoanDTO> FindAttachedLoansByLoanCaseId(Guid loanCaseId, bool excludeSettledLoans, ServiceHeader serviceHeader);

        /// <summary>
        /// In LoanCaseAppService this replaces every stored attached loan of the case with the
        /// given list rather than merging.
        /// </summary>
        bool UpdateAttachedLoans(Guid loanCaseId, List<AttachedLoanDTO> attachedLoanDTOs, ServiceHeader serviceHeader);

        List<LoanCaseRepaymentDTO> FindLoanCaseRepayments(Guid loanCaseId, ServiceHeader serviceHeader);

        /// <summary>
        /// Only computes deduction DTOs and stores nothing; UpdateLoanCaseDeductions is what
        /// persists a list such as this.
        /// </summary>
        List<LoanCaseDeductionDTO> EvaluateLoanCaseDeductions(LoanCaseDTO loanCaseDTO, LoanDisbursementModeDTO loanDisbursementModeDTO, List<AttachedLoanDTO> attachedLoanDTOs, List<LoanCaseDeductionDTO> otherDeductionDTOs, ServiceHeader serviceHeader);

        bool UpdateLoanCaseDeductions(Guid loanCaseId, List<LoanCaseDeductionDTO> loanCaseDeductionDTOs, ServiceHeader serviceHeader);
    }
}
