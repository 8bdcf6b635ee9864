/*
 * Kinds of credit reference bureau data reference, numbered 1 to 17 with no gaps; each Description
 * is the member name split into words, and GetDescription returns that text.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CreditReferenceBureauDataReferenceType
    {
        /// <summary>
        /// Each value is explicit, so reordering members keeps every number; a new member needs an
        /// unused value such as 18, or it becomes an alias of an existing one.
        /// </summary>
        [Description("Individual Consumer Employer Account Information")]
        IndividualConsumerEmployerAccountInformation = 1,

        [Description("Non Individual Consumer Account Information")]
        NonIndividualConsumerAccountInformation = 2,

        [Description("Guarantor Information")]
        GuarantorInformation = 3,

        [Description("Bounced Check Information")]
        BouncedCheckInformation = 4,

        [Description("Credit Application Information")]
        CreditApplicationInformation = 5,

        [Description("Stakeholder Information")]
        StakeholderInformation = 6,

        [Description("Fraudulent Activity Information")]
        FraudulentActivityInformation = 7,

        [Description("Collateral Register Information")]
        CollateralRegisterInformation = 8,

        [Description("Group Guarantee Information")]
        GroupGuaranteeInformation = 9,

        [Description("Daily Payment Information")]
        DailyPaymentInformation = 10,

        [Description("Mobile Facility Information")]
        MobileFacilityInformation = 11,

        [Description("Historical Credit Information")]
        HistoricalCreditInformation = 12,

        [Description("Contact Upload Information")]
        ContactUploadInformation = 13,

        /// <summary>
        /// GetDescription for 14 returns "Delink Id Information"; for 15 it returns "Link Delink
        /// Information".
        /// </summary>
        [Description("Delink Id Information")]
        DelinkIdInformation = 14,

        [Description("Link Delink Information")]
        LinkDelinkInformation = 15,

        [Description("Accounts Merger Information")]
        AccountsMergerInformation = 16,

        /// <summary>
        /// Deletion Information, 17, is the highest value; the default 0 matches no member.
        /// </summary>
        [Description("Deletion Information")]
        DeletionInformation = 17
    }
}
