/*
 * Turns each broker call into one message on a queue. Every public method forwards to the private
 * Send with its own name, taken through nameof, as the operation, and passes on the command, the
 * caller's service header and the data unchanged. Twenty-eight methods pass no category, three
 * pass a MessageCategory cast to int and one passes a raw int. Send looks up the queue path for
 * the given header, opens a MessageQueue on it and sends a BrokerMessage, giving the operation
 * name again as the second argument. No method returns a value.
 */
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Stubs.MessageQueue;

namespace Application.MainBoundedContext.Services
{
    public class BrokerService : IBrokerService
    {
        /// <summary>
        /// Source of the queue settings; it is consulted on every send with that call's service
        /// header and nothing from it is cached here.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        /// <summary>
        /// The options are stored as given and first used when a message is sent.
        /// </summary>
        public BrokerService(IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
        }

        /// <summary>
        /// Every method from here through ProcessWithdrawalSettlementBatchEntries has the same body
        /// apart from its nameof argument, and each sends a null category. Because nameof produces
        /// the operation string at compile time, renaming one of these methods changes the
        /// operation the queue carries.
        /// </summary>
        public void ProcessAccruedInterestBatchEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            // Example: ProcessAccruedInterestBatchEntries(cmd, header, a, b) queues Operation
            // "ProcessAccruedInterestBatchEntries", Command cmd, Category null, the same header,
            // and Data holding a then b.
            Send(nameof(ProcessAccruedInterestBatchEntries), command, null, serviceHeader, data);
        }

        public void ProcessAdhocPopulationRegisterQueries(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessAdhocPopulationRegisterQueries), command, null, serviceHeader, data);
        }

        public void ProcessAlternateChannelActivationRequestAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessAlternateChannelActivationRequestAccountAlerts), command, null, serviceHeader, data);
        }

        public void ProcessBankToBankRequests(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessBankToBankRequests), command, null, serviceHeader, data);
        }

        public void ProcessBankToMobileAlternateChannelActivationRequests(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessBankToMobileAlternateChannelActivationRequests), command, null, serviceHeader, data);
        }

        public void ProcessBrokerAlternateChannelSyncRequest(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessBrokerAlternateChannelSyncRequest), command, null, serviceHeader, data);
        }

        public void ProcessBrokerEnrollmentRequestAuthorization(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessBrokerEnrollmentRequestAuthorization), command, null, serviceHeader, data);
        }

        public void ProcessBrokerEnrollmentRequestMobileToBankPosting(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessBrokerEnrollmentRequestMobileToBankPosting), command, null, serviceHeader, data);
        }

        public void ProcessCustomerAccountBalanceSpoolEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessCustomerAccountBalanceSpoolEntries), command, null, serviceHeader, data);
        }

        public void ProcessCustomerCreationAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessCustomerCreationAccountAlerts), command, null, serviceHeader, data);
        }

        public void ProcessCustomerEditingAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessCustomerEditingAccountAlerts), command, null, serviceHeader, data);
        }

        public void ProcessEmailAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            // data is a params array: a call with no extra arguments gives an empty array, an
            // explicit null stays null, and either is put on the message as it is.
            Send(nameof(ProcessEmailAlerts), command, null, serviceHeader, data);
        }

        public void ProcessEmolumentBatchEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessEmolumentBatchEntries), command, null, serviceHeader, data);
        }

        public void ProcessGeneralLedgerEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessGeneralLedgerEntries), command, null, serviceHeader, data);
        }

        public void ProcessGuarantorAttachmentAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessGuarantorAttachmentAccountAlerts), command, null, serviceHeader, data);
        }

        public void ProcessGuarantorRelievingAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessGuarantorRelievingAccountAlerts), command, null, serviceHeader, data);
        }

        public void ProcessGuarantorSubstitutionAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessGuarantorSubstitutionAccountAlerts), command, null, serviceHeader, data);
        }

        public void ProcessLeaveApprovalAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessLeaveApprovalAccountAlerts), command, null, serviceHeader, data);
        }

        public void ProcessLoanAgingSpoolEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessLoanAgingSpoolEntries), command, null, serviceHeader, data);
        }

        public void ProcessLoanInstalmentAccountAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessLoanInstalmentAccountAlerts), command, null, serviceHeader, data);
        }

        public void ProcessMobileOriginatedMessage(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessMobileOriginatedMessage), command, null, serviceHeader, data);
        }

        public void ProcessNotificationJobs(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessNotificationJobs), command, null, serviceHeader, data);
        }

        public void ProcessPayToFosaEvents(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessPayToFosaEvents), command, null, serviceHeader, data);
        }

        public void ProcessPopulationRegisterQueries(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessPopulationRegisterQueries), command, null, serviceHeader, data);
        }

        public void ProcessRefundBatchEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessRefundBatchEntries), command, null, serviceHeader, data);
        }

        public void ProcessTextAlerts(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessTextAlerts), command, null, serviceHeader, data);
        }

        public void ProcessUserRequests(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessUserRequests), command, null, serviceHeader, data);
        }

        public void ProcessWithdrawalSettlementBatchEntries(DMLCommand command, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessWithdrawalSettlementBatchEntries), command, null, serviceHeader, data);
        }

        /// <summary>
        /// This method and the next two take the category as MessageCategory and send its
        /// underlying integer, so an enum member whose value is 3 goes out as Category 3.
        /// </summary>
        public void ProcessCreditReferenceBureauDataSubmissionHistory(DMLCommand command, MessageCategory messageCategory, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessCreditReferenceBureauDataSubmissionHistory), command, (int)messageCategory, serviceHeader, data);
        }

        public void ProcessCreditReferenceBureauQueries(DMLCommand command, MessageCategory messageCategory, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessCreditReferenceBureauQueries), command, (int)messageCategory, serviceHeader, data);
        }

        public void ProcessInsurance(DMLCommand command, MessageCategory messageCategory, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessInsurance), command, (int)messageCategory, serviceHeader, data);
        }

        /// <summary>
        /// Here the category is a plain int passed straight through, so any integer, including a
        /// negative one, reaches the message without conversion or range check.
        /// </summary>
        public void ProcessChargeWalletRequests(DMLCommand command, int category, ServiceHeader serviceHeader, params object[] data)
        {
            Send(nameof(ProcessChargeWalletRequests), command, category, serviceHeader, data);
        }

        /// <summary>
        /// Shared by every public method: each call builds and sends exactly one message, nothing
        /// is batched, and no exception is caught, so a failing settings lookup or queue send
        /// surfaces to the caller of the public method.
        /// </summary>
        private void Send(string operation, DMLCommand command, int? category, ServiceHeader serviceHeader, object[] data)
        {
            // The queue path is resolved on each call from the settings for this service header,
            // so callers with different headers may reach different queues, and a new MessageQueue
            // object is created for each message.
            var queue = new MessageQueue(_serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).QueuePath);

            // The message carries the header itself, so the processor receives the same
            // ServiceHeader the caller passed; the operation name is repeated as Send's second
            // argument.
            queue.Send(new BrokerMessage
            {
                Operation = operation,
                Command = command,
                Category = category,
                ServiceHeader = serviceHeader,
                Data = data
            }, operation);
        }
    }
}
