/*
 * Creates a LoanDisbursementSchedule line for a queue entry with its description and amount,
 * records the creating user from the service header, then gives it a new identity.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementScheduleAgg
{
    public static class LoanDisbursementScheduleFactory
    {
        public static LoanDisbursementSchedule CreateLoanDisbursementSchedule(Guid loanDisbursementQueueId, string description, decimal amount, ServiceHeader serviceHeader)
        {
            // CreatedBy stays null when no service header is supplied. The amount is stored as
            // given, with no sign or range check.
            var loanDisbursementSchedule = new LoanDisbursementSchedule
            {
                LoanDisbursementQueueId = loanDisbursementQueueId,
                Description = description,
                Amount = amount,
                CreatedBy = serviceHeader != null ? serviceHeader.ApplicationUserName : null
            };

            loanDisbursementSchedule.GenerateNewIdentity();

            return loanDisbursementSchedule;
        }
    }
}
