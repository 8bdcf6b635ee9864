/*
 * Builds a new LoanDisbursementQueue with a fresh identity and the given loan case, account and
 * description, and records the creating user from the service header. SerialNumber and Status keep
 * their defaults.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementQueueAgg
{
    public static class LoanDisbursementQueueFactory
    {
        public static LoanDisbursementQueue CreateLoanDisbursementQueue(Guid loanCaseId, Guid chartOfAccountId, string description, ServiceHeader serviceHeader)
        {
            var loanDisbursementQueue = new LoanDisbursementQueue();

            loanDisbursementQueue.GenerateNewIdentity();

            loanDisbursementQueue.LoanCaseId = loanCaseId;

            loanDisbursementQueue.ChartOfAccountId = chartOfAccountId;

            loanDisbursementQueue.Description = description;

            // If no service header is passed, CreatedBy is left null instead of throwing.
            loanDisbursementQueue.CreatedBy = serviceHeader == null ? null : serviceHeader.ApplicationUserName;

            return loanDisbursementQueue;
        }
    }
}
