/*
 * Declares the application-service contract for loan guarantor substitution requests. A request is
 * added or updated together with its list of entry DTOs and an int registration option. Requests
 * can be read as a full list, a plain page, or date-ranged pages filtered by text and customer,
 * optionally by status, and in one form by branch. They can also be read singly, by customer, or
 * as entries across one or more request Guids.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ILoanGuarantorSubstitutionRequestAppService
    {
        /// <summary>
        /// Add and update take the same parameters. The add returns the request DTO, while the
        /// update returns only a bool.
        /// </summary>
        LoanGuarantorSubstitutionRequestDTO AddNewLoanGuarantorSubstitutionRequest(LoanGuarantorSubstitutionRequestDTO loanGuarantorSubstitutionRequestDTO
            , List<LoanGuarantorSubstitutionRequestEntryDTO> loanGuarantorSubstitutionRequestEntryCollection, int loanGuarantorSubstitutionRegistrationOption, ServiceHeader serviceHeader);

        bool UpdateLoanGuarantorSubstitutionRequest(LoanGuarantorSubstitutionRequestDTO loanGuarantorSubstitutionRequestDTO
            , List<LoanGuarantorSubstitutionRequestEntryDTO> loanGuarantorSubstitutionRequestEntryCollection, int loanGuarantorSubstitutionRegistrationOption, ServiceHeader serviceHeader);

        List<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequests(ServiceHeader serviceHeader);
        PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequests(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Date range, text and an int customerFilter narrow the page. The next overload adds an
        /// int status between the dates and the text.
        /// </summary>
        PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequests(DateTime startDate, DateTime endDate, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequests(DateTime startDate, DateTime endDate, int status, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Differs from the status overload above by a list of branch Guids, and takes status
        /// before the dates rather than after them.
        /// </summary>
        PageCollectionInfo<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequestsByStatus(List<Guid> branchIds, int status, DateTime startDate, DateTime endDate, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        LoanGuarantorSubstitutionRequestDTO FindLoanGuarantorSubstitutionRequest(Guid loanGuarantorSubstitutionRequestId, ServiceHeader serviceHeader);

        List<LoanGuarantorSubstitutionRequestDTO> FindLoanGuarantorSubstitutionRequestsByCustomerId(Guid customerId, ServiceHeader serviceHeader);

        /// <summary>
        /// The request Guids come last as a params array after ServiceHeader. Callers may list any
        /// number of Guids inline, and listing none passes an empty array.
        /// </summary>
        List<LoanGuarantorSubstitutionRequestEntryDTO> FindLoanGuarantorSubstitutionRequestEntries(ServiceHeader serviceHeader, params Guid[] loanGuarantorSubstitutionRequestIds);

        /// <summary>
        /// Looks up one entry by its own Guid, independent of its parent request.
        /// </summary>
        LoanGuarantorSubstitutionRequestEntryDTO FindLoanGuarantorSubstitutionRequestEntry(Guid loanGuarantorSubstitutionRequestEntryId, ServiceHeader serviceHeader);
    }
}
