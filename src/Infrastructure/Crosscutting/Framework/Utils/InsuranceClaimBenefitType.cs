/*
 * Claim benefit types numbered 1 to 6, from Disablement to TotalIncapacityAndPartialDisability;
 * the default 0 names none.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InsuranceClaimBenefitType
    {
        [Description("Disablement")]
        Disablement = 1,

        [Description("Funeral Expenses")]
        FuneralExpenses = 2,

        [Description("Cash Hospitalization")]
        CashHospitalization = 3,

        [Description("Hospital Expenses")]
        HospitalExpenses = 4,

        [Description("Permanent Disability")]
        PermanentDisability = 5,

        /// <summary>
        /// GetDescription returns "Total Incapacity And Partial Disability" for 6, the longest text
        /// here.
        /// </summary>
        [Description("Total Incapacity And Partial Disability")]
        TotalIncapacityAndPartialDisability = 6
    }
}
