/*
 * Declares the application-service contract for loan guarantor attachment histories. Guarantors
 * are attached for a customer, loan product and set of loan accounts in one call. Histories can be
 * read as date-ranged, text- and customer-filtered pages. A history's entries can be read by the
 * history Guid, and single histories or entries by their own Guids. Attached guarantors are
 * relieved later from a list of history entries.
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
    public interface ILoanGuarantorAttachmentHistoryAppService
    {
        /// <summary>
        /// Takes customer membership statuses as EnumBindingWrapper items plus a list of manually
        /// allocated guarantors. guarantorAttachmentMode and standingOrderTrigger are passed as
        /// plain ints. Only a bool comes back.
        /// </summary>
        bool AttachLoanGuarantors(CustomerDTO customerDTO, LoanProductDTO loanProductDTO, List<CustomerAccountDTO> customerLoanAccountDTOs, List<EnumBindingWrapper> customerMembershipStatuses, List<LoanGuarantorDTO> manualAllocationLoanGuarantorDTOs, int guarantorAttachmentMode, int standingOrderTrigger, int moduleNavigationItemCode, ServiceHeader serviceHeader);
        PageCollectionInfo<LoanGuarantorAttachmentHistoryDTO> FindLoanGuarantorAttachmentHistories(DateTime startDate, DateTime endDate, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        List<LoanGuarantorAttachmentHistoryEntryDTO> FindLoanGuarantorAttachmentHistoryEntriesByLoanGuarantorAttachmentHistoryId(Guid loanGuarantorAttachmentHistoryId, ServiceHeader serviceHeader);
        LoanGuarantorAttachmentHistoryDTO FindLoanGuarantorAttachmentHistory(Guid loanGuarantorAttachmentHistoryId, ServiceHeader serviceHeader);
        LoanGuarantorAttachmentHistoryEntryDTO FindLoanGuarantorAttachmentHistoryEntry(Guid loanGuarantorAttachmentHistoryEntryId, ServiceHeader serviceHeader);

        /// <summary>
        /// Works from attachment history entry DTOs rather than guarantor DTOs, together with a
        /// moduleNavigationItemCode.
        /// </summary>
        bool RelieveLoanGuarantors(List<LoanGuarantorAttachmentHistoryEntryDTO> loanGuarantorAttachmentHistoryEntries, int moduleNavigationItemCode, ServiceHeader serviceHeader);
    }
}
