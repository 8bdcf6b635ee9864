/*
 * Carries the settings of one membership class: code and description, customer type, optional
 * links to a numbering series and to principal investment and savings products, and member number
 * prefix and suffix. It also holds a long run of boolean switches for KYC bypass, statements,
 * alerts, biometrics, retirement age and exemptions. It has no logic; the code that reads these
 * flags decides their effect.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class MembershipClassDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// NumberingSeriesId, PrincipalInvestmentProductId and PrincipalSavingsProductId are
        /// nullable, so a class need not reference any of them.
        /// </summary>
        public Guid? NumberingSeriesId { get; set; }

        public Guid? PrincipalInvestmentProductId { get; set; }

        public Guid? PrincipalSavingsProductId { get; set; }

        /// <summary>
        /// Code is a short, so it spans -32768 to 32767.
        /// </summary>
        public short Code { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// A double with no range check in this class.
        /// </summary>
        public double KYCScoreThreshold { get; set; }

        public int CustomerType { get; set; }

        public int MembershipTerminationNoticePeriod { get; set; }

        public DateTime? InitialStatementDate { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public bool EnforceRetirementAge { get; set; }

        public bool BypassIprsKYCValidation { get; set; }

        public bool BypassMpesaKYCValidation { get; set; }

        public bool TallyStatementEntries { get; set; }

        public bool FetchStatementJournalEntries { get; set; }

        public bool ExcludeClearedLoansFromAccountsListing { get; set; }

        public bool ChargeForPrinting { get; set; }

        public bool EvaluateMembershipStatusForInterestCapitalization { get; set; }

        public bool CloseSavingsAccountsOnMembershipTerminationNotification { get; set; }

        public bool EnableMembershipTextAlerts { get; set; }

        public bool RequireProductSelection { get; set; }

        public bool ValidateBiometricSpecimen { get; set; }

        public bool EnableLegacyReferenceFields { get; set; }

        public bool OverrideMemberNumberFormatting { get; set; }

        public bool RecoverTextAlertTariffsFromPrincipalSavingsProduct { get; set; }

        public bool EnforceInvestmentProductExemptions { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
