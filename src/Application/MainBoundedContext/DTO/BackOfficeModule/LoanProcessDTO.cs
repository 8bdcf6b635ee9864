/*
 * Gathers one loan case with everything related to it: other cases, appraisal factors, attached
 * loans, guarantors, accounts, credit scores, standing orders, credit batch entries, pay slips and
 * deductions. It also holds the disbursement mode, net figures, an administrative flag and a list
 * of information messages, all as plain properties.
 */
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.DTO.RegistryModule;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanProcessDTO : BindingModelBase
    {
        /// <summary>
        /// Creates the current case and four lists (cases, appraisal factors, attached loans,
        /// information) so callers can add to them at once. The other eight lists and
        /// LoanDisbursementModeDTO stay null until assigned, so code must check or set them before
        /// use.
        /// </summary>
        public LoanProcessDTO()
        {
            LoanCaseDTO = new LoanCaseDTO();
            LoanCaseDTOs = new List<LoanCaseDTO>();
            LoanAppraisalFactorDTOs = new List<LoanAppraisalFactorDTO>();
            AttachedLoanDTOs = new List<AttachedLoanDTO>();
            Information = new List<string>();
        }

        public LoanCaseDTO LoanCaseDTO { get; set; }

        public List<LoanCaseDTO> LoanCaseDTOs { get; set; }

        public List<LoanAppraisalFactorDTO> LoanAppraisalFactorDTOs { get; set; }

        public List<AttachedLoanDTO> AttachedLoanDTOs { get; set; }

        public List<LoanGuarantorDTO> LoanGuarantorDTOs { get; set; }

        public List<CustomerAccountDTO> CustomerAccountDTOs { get; set; }

        public List<CustomerBankAccountDTO> CustomerBankAccountDTOs { get; set; }

        public List<CreditScoreWrapper> CreditScoreWrappers { get; set; }

        public List<StandingOrderDTO> StandingOrderDTOs { get; set; }

        public List<CreditBatchEntryDTO> CreditBatchEntryDTOs { get; set; }

        public List<PaySlipDTO> PaySlipDTOs { get; set; }

        public List<LoanCaseDeductionDTO> DeductionSchedule { get; set; }

        public LoanDisbursementModeDTO LoanDisbursementModeDTO { get; set; }

        public decimal NetDisbursedAmount { get; set; }

        public decimal NetIncome { get; set; }

        public bool IsAdministrativeCustomer { get; set; }

        public List<string> Information { get; set; }
    }
}
