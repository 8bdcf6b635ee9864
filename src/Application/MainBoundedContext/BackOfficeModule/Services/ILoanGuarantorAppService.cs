/*
 * Declares the application-service contract for loan guarantors. It covers adding, updating,
 * removing and bulk-updating guarantors per loan case. Guarantors and collaterals can be looked up
 * by guarantor Guid, serial number, guarantor customer, loan case, or loanee customer and loan
 * product. Guarantors can be released, attached and toggled. Loanee and guarantor commitments and
 * application minimums are evaluated into dedicated result DTOs. Loans can also be netted off
 * against investment products.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ILoanGuarantorAppService
    {
        LoanGuarantorDTO AddNewLoanGuarantor(LoanGuarantorDTO loanGuarantorDTO, ServiceHeader serviceHeader);

        bool UpdateLoanGuarantor(LoanGuarantorDTO loanGuarantorDTO, ServiceHeader serviceHeader);
        bool RemoveLoanGuarantors(List<LoanGuarantorDTO> loanGuarantorDTOs, ServiceHeader serviceHeader);
        /// <summary>
        /// Unlike RemoveLoanGuarantors, this takes the owning loan case Guid alongside the
        /// guarantor list.
        /// </summary>
        bool UpdateLoanGuarantors(Guid loanCaseId, List<LoanGuarantorDTO> loanGuarantors, ServiceHeader serviceHeader);

        LoanGuarantorDTO FindLoanGuarantor(Guid loanGuarantorId, ServiceHeader serviceHeader);

        LoanGuarantorDTO FindLoanGuarantorBySerialNumber(int serialNumber, ServiceHeader serviceHeader);
        
        /// <summary>
        /// The list form takes includeOutstandingBalance and filterClearedLoans as required flags.
        /// The two paged overloads that follow drop both flags and take text and paging instead,
        /// and the last of them adds an int loanGuarantorStatus.
        /// </summary>
        List<LoanGuarantorDTO> FindLoanGuarantorsByCustomerId(Guid customerId, bool includeOutstandingBalance, bool filterClearedLoans, ServiceHeader serviceHeader);
        PageCollectionInfo<LoanGuarantorDTO> FindLoanGuarantorsByCustomerId(Guid customerId, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<LoanGuarantorDTO> FindLoanGuarantorsByCustomerId(Guid customerId, int loanGuarantorStatus, String text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// evaluateCommitments is optional and sits after ServiceHeader. A default declared on an
        /// interface applies only when the call is made through a reference typed as this
        /// interface, not through an implementing class.
        /// </summary>
        List<LoanGuarantorDTO> FindLoanGuarantorsByLoanCaseId(Guid loanCaseId, ServiceHeader serviceHeader, bool evaluateCommitments = false);

        /// <summary>
        /// filterClearedLoans defaults to true here, whereas the customer-keyed list method above
        /// requires it to be passed.
        /// </summary>
        List<LoanGuarantorDTO> FindLoanGuarantorsByLoaneeCustomerId(Guid loaneeCustomerId, bool includeOutstandingBalance, ServiceHeader serviceHeader, bool filterClearedLoans = true);

        List<LoanGuarantorDTO> FindLoanGuarantorsByLoaneeCustomerIdAndLoanProductId(Guid loaneeCustomerId, Guid loanProductId, ServiceHeader serviceHeader, bool evaluateCommitments = false);
        /// <summary>
        /// This overload narrows further by loan case Guid and guarantor status, and adds
        /// excludeSelfGuarantee. It has no evaluateCommitments option.
        /// </summary>
        List<LoanGuarantorDTO> FindLoanGuarantorsByLoaneeCustomerIdAndLoanProductId(Guid loaneeCustomerId, Guid loanProductId, Guid loanCaseId, int loanGuarantorStatus, bool excludeSelfGuarantee, ServiceHeader serviceHeader);

        List<LoanCollateralDTO> FindLoanCollateralsByLoaneeCustomerIdAndLoanProductId(Guid loaneeCustomerId, Guid loanProductId, ServiceHeader serviceHeader);

        List<LoanCollateralDTO> FindLoanCollateralsByLoanCaseId(Guid loanCaseId, ServiceHeader serviceHeader);

        /// <summary>
        /// Keyed by both loan case and customer Guids, and returns a single DTO rather than a list.
        /// </summary>
        LoanGuarantorDTO FindPendingLoanGuarantorByLoanCaseIdAndCustomerId(Guid loanCaseId, Guid customerId, ServiceHeader serviceHeader);

        bool ReleaseLoanCaseGuarantors(Guid loanCaseId, ServiceHeader serviceHeader);

        bool AttachLoanCaseGuarantors(Guid loanCaseId, ServiceHeader serviceHeader);
        bool UpdateFixedDepositPayables(CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader);

        bool AttachPartiallyReleasedGuarantors(Guid loanCaseId, Guid loaneeCustomerId, ServiceHeader serviceHeader);
        bool ToggleReleaseLoanGuarantors(List<LoanGuarantorDTO> loanGuarantorDTOs, ServiceHeader serviceHeader);
        bool SynchroizeGuarantorsLoanProduct(Guid loanCaseId, Guid loanProductId, ServiceHeader serviceHeader);
        /// <summary>
        /// Loanee evaluation takes the customer and loan product only. The guarantor evaluation
        /// below also takes the loanee's customer Guid, so the same guarantor can be evaluated
        /// against different loanees.
        /// </summary>
        LoaneeEvaluationDTO EvaluateLoaneeCommitments(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader);
        LoanGuarantorEvaluationDTO EvaluateLoanGuarantorCommitments(Guid customerId, Guid loanProductId, Guid loaneeCustomerId, ServiceHeader serviceHeader);
        /// <summary>
        /// employerId is a nullable Guid, so minimums can be evaluated with no employer given.
        /// </summary>
        LoanCaseMinimumsDTO EvaluateLoanApplicationMinimums(Guid loanProductId, decimal amountApplied, Guid? employerId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes a beneficiary investment product Guid, while
        /// NetOffCustomerLoansFromInvestmentProduct takes a benefactor one. Both take the customer,
        /// its loan accounts and a moduleNavigationItemCode.
        /// </summary>
        bool ConsolidateCustomerFundsThenNetOffLoans(CustomerDTO customerDTO, List<CustomerAccountDTO> customerLoanAccountDTOs, Guid beneficiaryInvestmentProductId, int moduleNavigationItemCode, ServiceHeader serviceHeader);
        bool NetOffCustomerLoansFromInvestmentProduct(CustomerDTO customerDTO, List<CustomerAccountDTO> customerLoanAccountDTOs, Guid benefactorInvestmentProductId, int moduleNavigationItemCode, ServiceHeader serviceHeader);
    }
}
