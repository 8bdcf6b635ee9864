/*
 * Thirty-two void methods share one pattern: a DMLCommand, the caller's ServiceHeader and a params
 * object[] of data, with four adding a category ahead of the header. The method chosen fixes the
 * operation name the processors receive, so callers never pass that name as a string. No outcome
 * is reported back to the caller.
 */
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.Services
{
    /// <summary>
    /// Hands requests on to the background processors: each call becomes one message on the
    /// service broker's queue, carrying the operation, the command, the category, the caller's
    /// service header and the data.
    /// </summary>
    public interface IBrokerService
    {
        /// <summary>
        /// This method and the twenty-seven after it, through
        /// ProcessWithdrawalSettlementBatchEntries, take no category; BrokerService sends Category
        /// as null for them.
        /// </summary>
        void ProcessAccruedInterestBatchEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessAdhocPopulationRegisterQueries(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessAlternateChannelActivationRequestAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessBankToBankRequests(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessBankToMobileAlternateChannelActivationRequests(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessBrokerAlternateChannelSyncRequest(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessBrokerEnrollmentRequestAuthorization(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessBrokerEnrollmentRequestMobileToBankPosting(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessCustomerAccountBalanceSpoolEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessCustomerCreationAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessCustomerEditingAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        /// <summary>
        /// data may be omitted, which gives an empty array; its elements are queued without being
        /// inspected, so their order and types are whatever the caller supplies.
        /// </summary>
        void ProcessEmailAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessEmolumentBatchEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessGeneralLedgerEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessGuarantorAttachmentAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessGuarantorRelievingAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessGuarantorSubstitutionAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessLeaveApprovalAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessLoanAgingSpoolEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessLoanInstalmentAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessMobileOriginatedMessage(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessNotificationJobs(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessPayToFosaEvents(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessPopulationRegisterQueries(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessRefundBatchEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessTextAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessUserRequests(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        void ProcessWithdrawalSettlementBatchEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data);

        /// <summary>
        /// This method and the next two take a MessageCategory, which BrokerService converts to its
        /// integer value for the message.
        /// </summary>
        void ProcessCreditReferenceBureauDataSubmissionHistory(DMLCommand command, MessageCategory messageCategory, ServiceHeader serviceHeader, params object[] data);

        void ProcessCreditReferenceBureauQueries(DMLCommand command, MessageCategory messageCategory, ServiceHeader serviceHeader, params object[] data);

        void ProcessInsurance(DMLCommand command, MessageCategory messageCategory, ServiceHeader serviceHeader, params object[] data);

        /// <summary>
        /// The only method that takes the category as a plain int; the value is queued as given,
        /// with no enum conversion or range check.
        /// </summary>
        void ProcessChargeWalletRequests(DMLCommand command, int category, ServiceHeader serviceHeader, params object[] data);
    }
}
