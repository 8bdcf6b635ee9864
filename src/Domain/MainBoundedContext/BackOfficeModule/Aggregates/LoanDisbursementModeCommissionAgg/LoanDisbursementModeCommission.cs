/*
 * Joins one loan disbursement mode to one commission, holding both foreign keys and their virtual
 * navigations.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementModeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementModeCommissionAgg
{
    public class LoanDisbursementModeCommission : Entity
    {
        /// <summary>
        /// The specifications filter links by this id to list a mode's commissions.
        /// </summary>
        public Guid LoanDisbursementModeId { get; set; }

        public virtual LoanDisbursementMode LoanDisbursementMode { get; set; }

        public Guid CommissionId { get; set; }

        public virtual Commission Commission { get; set; }
    }
}
