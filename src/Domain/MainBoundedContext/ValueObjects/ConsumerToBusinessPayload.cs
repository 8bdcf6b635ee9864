/*
 * Keeps a received payment and the result of a string comparison as one read-only value. The
 * public constructor takes all twelve values at once, and nothing is changed afterward. The
 * protected constructor leaves strings null, numbers zero and the nullable fields null. No value
 * is validated or derived here.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    /// <summary>
    /// The mobile-money payment (consumer to business) that came with a request, and how closely
    /// its KYC details matched.
    /// </summary>
    public class ConsumerToBusinessPayload : ValueObject<ConsumerToBusinessPayload>
    {
        public ConsumerToBusinessPayload(int status, string msisdn, string businessShortCode, string transID, decimal transAmount, DateTime? transTime, string billRefNumber, string kycInfo, Guid? originIdentifier, string levenshteinScoreInputValue, string levenshteinScoreTestValue, double? levenshteinScorePercentage)
        {
            Status = status;
            MSISDN = msisdn;
            BusinessShortCode = businessShortCode;
            TransID = transID;
            TransAmount = transAmount;
            TransTime = transTime;
            BillRefNumber = billRefNumber;
            KYCInfo = kycInfo;
            OriginIdentifier = originIdentifier;
            LevenshteinScoreInputValue = levenshteinScoreInputValue;
            LevenshteinScoreTestValue = levenshteinScoreTestValue;
            LevenshteinScorePercentage = levenshteinScorePercentage;
        }

        protected ConsumerToBusinessPayload()
        {
        }

        public int Status { get; private set; }

        public string MSISDN { get; private set; }

        public string BusinessShortCode { get; private set; }

        public string TransID { get; private set; }

        public decimal TransAmount { get; private set; }

        /// <summary>
        /// TransTime is nullable, so a payment without a known time keeps null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? TransTime { get; private set; }

        public string BillRefNumber { get; private set; }

        public string KYCInfo { get; private set; }

        /// <summary>
        /// The origin is nullable, so a payment without an origin carries null rather than an empty
        /// Guid.
        /// </summary>
        public Guid? OriginIdentifier { get; private set; }

        /// <summary>
        /// The input and test values are stored exactly as given. Nothing here computes the
        /// Levenshtein percentage from them or checks that it agrees.
        /// </summary>
        public string LevenshteinScoreInputValue { get; private set; }

        public string LevenshteinScoreTestValue { get; private set; }

        /// <summary>
        /// The percentage is nullable, so a payload with no comparison can hold null rather than a
        /// score of 0.
        /// </summary>
        public double? LevenshteinScorePercentage { get; private set; }
    }
}
