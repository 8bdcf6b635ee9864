/*
 * Creates a direct debit request log by copying each argument into the property of the same name
 * and then generating the log's identity. Nothing is validated. isCancelled and dateCancelled are
 * taken separately, so a caller can pass a cancelled flag with no date. startDate, dueDate and
 * endDate are stored in whatever order they arrive. CreatedDate is not set here.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.DirectDebitRequestLogAgg
{
    public static class DirectDebitRequestLogFactory
    {
        /// <summary>
        /// Arguments are bound by position, so callers must keep this order; neighbouring string
        /// parameters such as payerBankCode and payerBranchCode, or policy1 and policy2, still
        /// compile if swapped.
        /// </summary>
        public static DirectDebitRequestLog CreateDirectDebitRequestLog(Guid customerAccountId, decimal amount, string cancelledBy, string collectionType, DateTime? dateCancelled, DateTime dateOfEntry, DateTime dueDate, DateTime endDate, string frequency, string inputter, bool isCancelled, string transactionId, string originatorBankCode, string originatorBranchCode, string originatorAccount, string originatorCode, string payerName, string payerBankCode, string payerBranchCode, string payerAccountNo, string payerMobileNumber, string reference, string verifiedBy, string policy1, string policy2, string reasonCancelled, DateTime startDate, byte status, string loanRef, string misAccountNumber, string misAccountDetails)
        {
            var directDebitRequestLog = new DirectDebitRequestLog
            {
                CustomerAccountId = customerAccountId,
                Amount = amount,
                CancelledBy = cancelledBy,
                CollectionType = collectionType,
                DateCancelled = dateCancelled,
                DateOfEntry = dateOfEntry,
                DueDate = dueDate,
                EndDate = endDate,
                Frequency = frequency,
                Inputter = inputter,
                IsCancelled = isCancelled,
                TransactionId = transactionId,
                OriginatorBankCode = originatorBankCode,
                OriginatorBranchCode = originatorBranchCode,
                OriginatorAccount = originatorAccount,
                OriginatorCode = originatorCode,
                PayerName = payerName,
                PayerBankCode = payerBankCode,
                PayerBranchCode = payerBranchCode,
                PayerAccountNo = payerAccountNo,
                PayerMobileNumber = payerMobileNumber,
                Reference = reference,
                VerifiedBy = verifiedBy,
                Policy1 = policy1,
                Policy2 = policy2,
                ReasonCancelled = reasonCancelled,
                StartDate = startDate,
                Status = status,
                LoanRef = loanRef,
                MISAccountNumber = misAccountNumber,
                MISAccountDetails = misAccountDetails
            };

            // Runs after every property is assigned, so the log is returned complete and with its
            // identity.
            directDebitRequestLog.GenerateNewIdentity();

            return directDebitRequestLog;
        }
    }
}
