/*
 * Categories a message can fall under, numbered 1 to 21: account information, email and voice
 * notifications, credit bureau queries with their third-party responses, and insurance operations.
 * Each value's display text comes from its Description attribute.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum MessageCategory
    {
        [Description("Account Information")]
        AccountInformation = 1,

        [Description("Email Notification")]
        EmailNotification = 2,

        [Description("Voice Notification")]
        VoiceNotification = 3,

        [Description("Credit Score Query")]
        CreditScoreQuery = 4,

        /// <summary>
        /// From here each query member is followed directly by its third-party response, one value
        /// apart: CreditInformationQuery 5 then 6, CreditReportQuery 7 then 8.
        /// </summary>
        [Description("Credit Information Query")]
        CreditInformationQuery = 5,

        [Description("Credit Information Query Third Party Response")]
        CreditInformationQueryThirdPartyResponse = 6,

        [Description("Credit Report Query")]
        CreditReportQuery = 7,

        [Description("Credit Report Query Third Party Response")]
        CreditReportQueryThirdPartyResponse = 8,

        [Description("Consumer Score Query Third Party Response")]
        ConsumerScoreQueryThirdPartyResponse = 9,

        /// <summary>
        /// DelinquencyStatusQuery, IdentityScrubQuery and IdentityVerificationQuery follow the same
        /// pattern, each paired with the next value: 10 and 11, 12 and 13, 14 and 15.
        /// </summary>
        [Description("Delinquency Status Query")]
        DelinquencyStatusQuery = 10,

        [Description("Delinquency Status Query Third Party Response")]
        DelinquencyStatusQueryThirdPartyResponse = 11,

        [Description("Identity Scrub Query")]
        IdentityScrubQuery = 12,

        [Description("Identity Scrub Query Third Party Response")]
        IdentityScrubQueryThirdPartyResponse = 13,

        [Description("Identity Verification Query")]
        IdentityVerificationQuery = 14,

        [Description("Identity Verification Query Third Party Response")]
        IdentityVerificationQueryThirdPartyResponse = 15,

        [Description("Credit Reference Bureau Data Submission History")]
        CreditReferenceBureauDataSubmissionHistory = 16,

        /// <summary>
        /// Values 17 to 21 cover insurance: payment and policy creation, claims and their
        /// callbacks, and an insurance client use case.
        /// </summary>
        [Description("Create Insurance Payment")]
        CreateInsurancePayment = 17,

        [Description("Create Insurance Policy")]
        CreateInsurancePolicy = 18,

        [Description("Insurance Claim")]
        InsuranceClaim = 19,

        [Description("Insurance Claim Callback")]
        InsuranceClaimCallback = 20,

        [Description("Use Case Insurance Client")]
        UseCaseInsuranceClient = 21
    }
}
