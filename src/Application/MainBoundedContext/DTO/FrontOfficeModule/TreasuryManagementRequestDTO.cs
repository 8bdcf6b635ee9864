/*
 * Carries one treasury management request. It holds the branch and posting period it falls in, and
 * the source and destination of the cash, each as an id with a description. It also holds the
 * amount for each banknote and coin denomination, a total, descriptions and a reference, and any
 * variance with its kind, status and authorization remarks.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class TreasuryManagementRequestDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public int TreasuryTrailType { get; set; }

        public Guid TreasuryTrailSourceId { get; set; }

        public string TreasuryTrailSourceDescription { get; set; }

        public Guid TreasuryTrailDestinationId { get; set; }

        public string TreasuryTrailDestinationDescription { get; set; }

        /// <summary>
        /// Each denomination is a separately settable decimal, and TotalValue is its own property,
        /// not computed from them, so whoever fills the object keeps them in step.
        /// </summary>
        public decimal DenominationOneThousandValue { get; set; }

        public decimal DenominationFiveHundredValue { get; set; }

        public decimal DenominationTwoHundredValue { get; set; }

        public decimal DenominationOneHundredValue { get; set; }

        public decimal DenominationFiftyValue { get; set; }

        public decimal DenominationFourtyValue { get; set; }

        public decimal DenominationTwentyValue { get; set; }

        public decimal DenominationTenValue { get; set; }

        public decimal DenominationFiveValue { get; set; }

        public decimal DenominationOneValue { get; set; }

        public decimal DenominationFiftyCentValue { get; set; }

        public decimal TotalValue { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public decimal Variance { get; set; }

        /// <summary>
        /// VarianceKind and Status are plain int codes, and VarianceKindDescription is a separate
        /// string, so this class does not keep a code and its text in agreement.
        /// </summary>
        public int VarianceKind { get; set; }

        public string VarianceKindDescription { get; set; }

        public int Status { get; set; }

        public string AuthorizationRemarks { get; set; }
    }
}
