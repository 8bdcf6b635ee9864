/*
 * Creates a submission schedule with a fresh identity and the given data reference, submission
 * type and next date.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReferenceBureauDataSubmissionAgg
{
    public static class CreditReferenceBureauDataSubmissionFactory
    {
        public static CreditReferenceBureauDataSubmission CreateCreditReferenceBureauDataSubmission(byte dataReference, byte submissionType, DateTime nextSubmissionDate)
        {
            var creditReferenceBureauDataSubmission = new CreditReferenceBureauDataSubmission();

            creditReferenceBureauDataSubmission.GenerateNewIdentity();

            creditReferenceBureauDataSubmission.DataReference = dataReference;

            creditReferenceBureauDataSubmission.SubmissionType = submissionType;

            // The date is stored as given; one already in the past makes the schedule due at once
            // under DueCreditReferenceBureauDataSubmissions.
            creditReferenceBureauDataSubmission.NextSubmissionDate = nextSubmissionDate;

            return creditReferenceBureauDataSubmission;
        }
    }
}
