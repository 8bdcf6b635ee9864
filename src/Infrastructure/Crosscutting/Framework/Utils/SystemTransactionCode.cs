/*
 * Ten transaction codes, valued one to ten, naming kinds such as asset depreciation and disposal,
 * mobile-to-bank conversion and processing, emolument batches and enrollment registration. Each
 * Description label differs from its member name only by spacing. No member is zero, so the type's
 * default value matches none of them.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum SystemTransactionCode
    {
        [Description("Asset Depreciation")]
        AssetDepreciation = 1,

        [Description("Asset Disposal")]
        AssetDisposal = 2,

        [Description("Bank To Bank Request Posting")]
        BankToBankRequestPosting = 3,

        [Description("Campaign Survey")]
        CampaignSurvey = 4,

        [Description("Convert Mobile To Bank")]
        ConvertMobileToBank = 5,

        [Description("Emolument Batch")]
        EmolumentBatch = 6,

        [Description("Income Source Commission Receivable")]
        IncomeSourceCommissionReceivable = 7,

        [Description("New Pay To Fosa Event")]
        NewPayToFosaEvent = 8,

        [Description("Process Mobile To Bank Transaction")]
        ProcessMobileToBankTransaction = 9,

        [Description("Register Enrollment")]
        RegisterEnrollment = 10
    }
}
