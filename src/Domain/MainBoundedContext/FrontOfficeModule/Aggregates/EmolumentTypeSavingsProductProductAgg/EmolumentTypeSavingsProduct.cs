/*
 * Links an emolument type, by id, to a savings product, which is also reachable through the
 * SavingsProduct navigation property.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeSavingsProductProductAgg
{
    public class EmolumentTypeSavingsProduct : Entity
    {
        public Guid EmolumentTypeId { get; set; }

        public Guid SavingsProductId { get; set; }

        public virtual SavingsProduct SavingsProduct { get; set; }
    }
}
