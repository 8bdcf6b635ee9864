/*
 * Principal is 1 and Interest 2, so the default value 0 names no member.
 */
namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LedgerAccountAgg
{
    public enum LedgerAccountType
    {
        Principal = 1,

        Interest = 2
    }
}
