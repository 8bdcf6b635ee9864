/*
 * Builds a specification that matches alternate channels by exact card number and channel type.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelAgg
{
    public static class AlternateChannelSpecifications
    {
        public static Specification<AlternateChannel> AlternateChannelWithCardNumberAndType(string cardNumber, int cardType)
        {
            return new DirectSpecification<AlternateChannel>(c => c.CardNumber == cardNumber && c.Type == cardType);
        }
    }
}
