/*
 * Adds to CustomerAccount a LoanCase navigation property, which pairs with its nullable
 * LoanCaseId.
 */
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg
{
    public partial class CustomerAccount
    {
        public virtual LoanCase LoanCase { get; set; }
    }
}
