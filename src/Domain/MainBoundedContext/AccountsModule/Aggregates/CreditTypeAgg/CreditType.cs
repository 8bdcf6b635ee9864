/*
 * Entity that carries only a description for a credit type.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CreditTypeAgg
{
    public class CreditType : Entity
    {
        public string Description { get; set; }
    }
}
