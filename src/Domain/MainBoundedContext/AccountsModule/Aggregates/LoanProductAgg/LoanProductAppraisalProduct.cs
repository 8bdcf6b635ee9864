/*
 * Links a loan product to a target product, known by id and by ProductCode, with a Purpose number;
 * the target has no navigation property.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg
{
    public class LoanProductAppraisalProduct : Entity
    {
        public Guid LoanProductId { get; set; }

        public virtual LoanProduct LoanProduct { get; set; }

        public int ProductCode { get; set; }

        public Guid TargetProductId { get; set; }

        public int Purpose { get; set; }
    }
}
