/*
 * Declares the service contract for loan reschedule requests: creating a request, auditing and
 * authorizing it, and searching for requests page by page. Every member takes a ServiceHeader as
 * its last argument. Creation returns a LoanRescheduleRequestDTO, while audit and authorization
 * take a processing option as a plain int and report their outcome as a bool.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;


namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ILoanRescheduleRequestAppService
    {
        LoanRescheduleRequestDTO AddNewLoanRescheduleRequest(LoanRescheduleRequestDTO loanRescheduleRequestDTO, ServiceHeader serviceHeader);

        bool AuditLoanRescheduleRequest(LoanRescheduleRequestDTO loanRescheduleRequestDTO, int processingOption, ServiceHeader serviceHeader);

        /// <summary>
        /// Authorization needs more than the audit step: a benefactor customer account, a list of
        /// dynamic charges and a module navigation item code. Callers must gather all of these
        /// before calling.
        /// </summary>
        bool AuthorizeLoanRescheduleRequest(LoanRescheduleRequestDTO loanRescheduleRequestDTO, int processingOption, CustomerAccountDTO benefactorCustomerAccountDTO, List<DynamicChargeDTO> dynamicCharges, int moduleNavigationItemCode, ServiceHeader serviceHeader);

        PageCollectionInfo<LoanRescheduleRequestDTO> FindLoanRescheduleRequests(DateTime startDate, DateTime endDate,
            int status, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the same date range, status, text and customer filter as
        /// FindLoanRescheduleRequests, but also narrows the search by a list of branch ids.
        /// </summary>
        PageCollectionInfo<LoanRescheduleRequestDTO> FindLoanRescheduleRequestsByStatus(List<System.Guid> branchIds, int status, DateTime startDate, DateTime endDate, string text, int customerFilter,
            int pageIndex, int pageSize, ServiceHeader serviceHeader);                                                           
    }


}
