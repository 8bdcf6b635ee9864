/*
 * Links a cheque book, by id, to a commission, by id and navigation.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeCommissionAgg
{
    public class BankersChequeCommission : Entity
    {
        public Guid BankersChequeBookId { get; set; }

        public Guid CommissionId { get; set; }

        public virtual Commission Commission { get; set; }
    }
}
