/*
 * Records one attempt to submit data for a schedule. It holds the payload in Data, flags and codes
 * from the third party's reply, a trace number and transaction id that the specifications look
 * rows up by, and callback results with record counts. It refers to its schedule both through the
 * CreditReferenceBureauDataSubmission navigation property and through the
 * CreditReferenceBureauDataSubmissionId key.
 */
using System;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReferenceBureauDataSubmissionAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReferenceBureauDataSubmissionHistoryAgg
{
    public class CreditReferenceBureauDataSubmissionHistory : Entity
    {
        public virtual CreditReferenceBureauDataSubmission CreditReferenceBureauDataSubmission { get; set; }

        public Guid CreditReferenceBureauDataSubmissionId { get; set; }

        public string Data { get; set; }

        /// <summary>
        /// IsThirdPartyNotNotified selects rows where this flag is still false.
        /// </summary>
        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyResponse { get; set; }

        public bool IsThirdPartySuccessful { get; set; }

        public bool ThirdPartyHasError { get; set; }

        public bool CBSHasQueried { get; set; }

        public string ThirdPartyAPICode { get; set; }

        public string ThirdPartyAPICodeDescription { get; set; }

        public string ThirdPartyTransactionId { get; set; }

        public string SystemTraceAuditNumber { get; set; }

        public string CallbackResponse { get; set; }

        public string CallbackStatus { get; set; }

        /// <summary>
        /// The passed and rejected counts are separate fields, and nothing here makes them add up
        /// to CallbackRecordCount.
        /// </summary>
        public int CallbackRecordCount { get; set; }

        public int CallbackRecordsPassed { get; set; }

        public int CallbackRecordsRejected { get; set; }
    }
}
