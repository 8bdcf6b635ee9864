/*
 * Declares the application-service contract for loan disbursement queues. Queues can be read
 * singly or paged within a start and end date, narrowed by text and an int loan-case filter. A
 * queue's disbursement schedules can be read and updated. Queues are created from a loan case Guid
 * plus a disbursement mode DTO, and are then posted or transferred by queue Guid. Posting and
 * transfer also carry a moduleNavigationItemCode alongside the ServiceHeader.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface ILoanDisbursementQueueAppService
    {
        LoanDisbursementQueueDTO FindLoanDisbursementQueue(Guid loanDisbursementQueueId, ServiceHeader serviceHeader);
        /// <summary>
        /// Returns void, so any balances it fetches can reach the caller only through the DTOs in
        /// the list passed in.
        /// </summary>
        void FetchLoanDisbursementQueueBalances(List<LoanDisbursementQueueDTO> loanDisbursementQueues, ServiceHeader serviceHeader);
        PageCollectionInfo<LoanDisbursementQueueDTO> FindLoanDisbursementQueues(DateTime startDate, DateTime endDate, string text, int loanCaseFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        List<LoanDisbursementScheduleDTO> FindLoanDisbursementSchedules(Guid loanDisbursementQueueId, ServiceHeader serviceHeader);

        bool CreateLoanDisbursementQueue(Guid loanCaseId, LoanDisbursementModeDTO loanDisbursementModeDTO, ServiceHeader serviceHeader);
        bool PostLoanDisbursementQueue(Guid loanDisbursementQueueId, int moduleNavigationItemCode, ServiceHeader serviceHeader);
        /// <summary>
        /// The two transfer overloads take different targets. This one takes a customer account
        /// Guid and an amount, and the next takes an asset finance order with its entries. Both
        /// take commission DTOs.
        /// </summary>
        bool TransferLoanDisbursementQueue(Guid loanDisbursementQueueId, Guid customerAccountId, decimal amount, List<CommissionDTO> commissionDTOs, int moduleNavigationItemCode, ServiceHeader serviceHeader);
        bool TransferLoanDisbursementQueue(Guid loanDisbursementQueueId, AssetFinanceOrderDTO assetFinanceOrderDTO, List<AssetFinanceOrderEntryDTO> assetFinanceOrderEntries, List<CommissionDTO> commissionDTOs, int moduleNavigationItemCode, ServiceHeader serviceHeader);
        /// <summary>
        /// Replaces the schedules of the queue named by its Guid with the given list, and reports
        /// the outcome only as a bool.
        /// </summary>
        bool UpdateDisbursementSchedules(Guid loanDisbursementQueueId, List<LoanDisbursementScheduleDTO> loanDisbursementScheduleDTOs, ServiceHeader serviceHeader);
    }
}
