/*
 * Declares the contract for gathering loan-processing prerequisites for a loan product and
 * customer, with a ServiceHeader as the last argument of every member. Three members are
 * asynchronous and return tasks. Six of the seven members return or wrap a LoanProcessDTO, and one
 * returns a SavingsProductDTO. The deductions-schedule member takes attached loans and a loan case
 * instead of ids.
 */
using Domain.MainBoundedContext.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Domain.Seedwork;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.VisualBasic;
using System;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ILoanProcessAppService
    {
        LoanProcessDTO FindLoanProcessPrerequisitesLatestIncome(Guid loanProductId, Guid customerId, ServiceHeader serviceHeader);
        Task<LoanProcessDTO> FindLoanProcessPreRequisitesAcquireCustomerInformationAsync(Guid loanProductId, Guid customerId, ServiceHeader serviceHeader);
        LoanProcessDTO FindLoanProcessPreRequisitesDeductionsSchedule(List<AttachedLoanDTO> attachedLoans, LoanCaseDTO loanCaseDto, ServiceHeader serviceHeader);
        /// <summary>
        /// Unlike the other members, this one takes customerId before loanProductId, and both are
        /// Guids, so a swapped call still compiles.
        /// </summary>
        SavingsProductDTO FindLoanProcessPreRequisitesSavingsProduct(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader);
        Task<LoanProcessDTO> FindLoanProcessPreRequisitesMaximumPrincipalAmountAndMaximumPercentageAsync(Guid loanProductId, Guid customerId, ServiceHeader serviceHeader);
        LoanProcessDTO FindLoanProcessPreRequisitesLoanAppraisalFactors(Guid loanProductId, Guid customerId, ServiceHeader serviceHeader);
        Task<LoanProcessDTO> FindLoanEligibilityPrerequisitesAsync(Guid loanProductId, Guid customerId, ServiceHeader serviceHeader);
    }
}
