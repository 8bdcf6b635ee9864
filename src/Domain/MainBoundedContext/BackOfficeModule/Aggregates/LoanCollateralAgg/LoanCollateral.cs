/*
 * A collateral value and remarks tied to a loan case, reachable through a virtual navigation, and
 * to a customer document id.
 */
using System;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCollateralAgg
{
    public class LoanCollateral : Entity
    {
        public Guid LoanCaseId { get; set; }

        public virtual LoanCase LoanCase { get; set; }

        public Guid CustomerDocumentId { get; set; }

        public decimal Value { get; set; }

        public string Remarks { get; set; }
    }
}
