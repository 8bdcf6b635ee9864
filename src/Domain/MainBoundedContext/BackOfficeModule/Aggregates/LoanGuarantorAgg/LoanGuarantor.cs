/*
 * Records one customer's guarantee toward a loan product, optionally tied to a loan case and a
 * loanee. It holds the shares owned and committed, the amounts guaranteed and pledged, an
 * appraisal factor, and separate approval and general status bytes.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAgg
{
    public class LoanGuarantor : Entity
    {
        /// <summary>
        /// The database assigns this on insert; the factory never sets it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int SerialNumber { get; set; }

        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        /// <summary>
        /// Nullable, like LoanCaseId, so a guarantor row can exist without a loanee or loan case
        /// attached.
        /// </summary>
        public Guid? LoaneeCustomerId { get; set; }

        public Guid LoanProductId { get; set; }

        public virtual LoanProduct LoanProduct { get; set; }

        public Guid? LoanCaseId { get; set; }

        public virtual LoanCase LoanCase { get; set; }

        public decimal TotalShares { get; set; }

        public decimal CommittedShares { get; set; }

        public decimal AmountGuaranteed { get; set; }

        public decimal AmountPledged { get; set; }

        public double AppraisalFactor { get; set; }

        public byte ApprovalStatus { get; set; }

        public byte Status { get; set; }
    }
}
