/*
 * Creates a submission history row in one call. It gives the row a fresh identity and copies all
 * sixteen arguments into their same-named properties. Only the schedule key is set; the schedule
 * navigation property stays unassigned, so no schedule object is attached here.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReferenceBureauDataSubmissionHistoryAgg
{
    public static class CreditReferenceBureauDataSubmissionHistoryFactory
    {
        /// <summary>
        /// Three booleans sit side by side after thirdPartyResponse, so swapping them still
        /// compiles; match calls against this order carefully.
        /// </summary>
        public static CreditReferenceBureauDataSubmissionHistory CreateCreditReferenceBureauDataSubmissionHistory(Guid creditReferenceBureauDataSubmissionId, string data, bool isThirdPartyNotified, string thirdPartyResponse, bool isThirdPartySuccessful, bool thirdPartyHasError, bool cbsHasQueried, string thirdPartyAPICode, string thirdPartyAPICodeDescription, string thirdPartyTransactionId, string systemTraceAuditNumber, string callbackResponse, string callbackStatus, int callbackRecordCount, int callbackRecordsPassed, int callbackRecordsRejected)
        {
            var creditReferenceBureauDataSubmissionHistory = new CreditReferenceBureauDataSubmissionHistory();

            // The identity is created before the fields, so the returned row carries its own key
            // separate from the schedule key.
            creditReferenceBureauDataSubmissionHistory.GenerateNewIdentity();

            creditReferenceBureauDataSubmissionHistory.CreditReferenceBureauDataSubmissionId = creditReferenceBureauDataSubmissionId;

            creditReferenceBureauDataSubmissionHistory.Data = data;

            // Passing false keeps the row eligible for IsThirdPartyNotNotified while it is within
            // the day cap.
            creditReferenceBureauDataSubmissionHistory.IsThirdPartyNotified = isThirdPartyNotified;

            creditReferenceBureauDataSubmissionHistory.ThirdPartyResponse = thirdPartyResponse;

            creditReferenceBureauDataSubmissionHistory.IsThirdPartySuccessful = isThirdPartySuccessful;

            creditReferenceBureauDataSubmissionHistory.ThirdPartyHasError = thirdPartyHasError;

            creditReferenceBureauDataSubmissionHistory.CBSHasQueried = cbsHasQueried;

            creditReferenceBureauDataSubmissionHistory.ThirdPartyAPICode = thirdPartyAPICode;

            creditReferenceBureauDataSubmissionHistory.ThirdPartyAPICodeDescription = thirdPartyAPICodeDescription;

            creditReferenceBureauDataSubmissionHistory.ThirdPartyTransactionId = thirdPartyTransactionId;

            // WithSystemTraceAuditNumber and WithThirdPartyTransactionId look rows up by these two
            // values with exact match, so a row can only be found that way once they are set here
            // or later.
            creditReferenceBureauDataSubmissionHistory.SystemTraceAuditNumber = systemTraceAuditNumber;

            creditReferenceBureauDataSubmissionHistory.CallbackResponse = callbackResponse;

            creditReferenceBureauDataSubmissionHistory.CallbackStatus = callbackStatus;

            creditReferenceBureauDataSubmissionHistory.CallbackRecordCount = callbackRecordCount;

            creditReferenceBureauDataSubmissionHistory.CallbackRecordsPassed = callbackRecordsPassed;

            // The callback counts are copied as given, with no check that passed plus rejected
            // equals the total.
            creditReferenceBureauDataSubmissionHistory.CallbackRecordsRejected = callbackRecordsRejected;
            return creditReferenceBureauDataSubmissionHistory;
        }
    }
}
