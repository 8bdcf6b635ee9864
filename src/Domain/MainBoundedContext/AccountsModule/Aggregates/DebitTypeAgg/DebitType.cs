/*
 * A described debit type tied to one CustomerAccountType value; DebitTypeCommission links it to
 * commissions.
 */
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.DebitTypeAgg
{
    public class DebitType : Entity
    {
        public string Description { get; set; }

        public CustomerAccountType CustomerAccountType { get; set; }
    }
}
