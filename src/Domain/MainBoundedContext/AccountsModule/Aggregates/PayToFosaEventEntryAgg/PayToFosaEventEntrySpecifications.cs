using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.PayToFosaEventEntryAgg
{
    public static class PayToFosaEventEntrySpecifications
    {
        public static Specification<PayToFosaEventEntry> PayToFosaEventEntryWithPayToFosaEventId(Guid payToFosaEventId)
        {
            return new DirectSpecification<PayToFosaEventEntry>(e => e.PayToFosaEventId == payToFosaEventId);
        }

        /// <summary>
        /// Entries of the event in the status; the text is looked for in the remarks. The filter picks the apportionment
        /// (an ApportionTo value); any other value takes all of them.
        /// </summary>
        public static Specification<PayToFosaEventEntry> PayToFosaEventEntryWithPayToFosaEventId(Guid payToFosaEventId, int status, string text, int payToFosaEventEntryFilter)
        {
            Specification<PayToFosaEventEntry> specification = new DirectSpecification<PayToFosaEventEntry>(e => e.PayToFosaEventId == payToFosaEventId && e.Status == status);

            if (payToFosaEventEntryFilter > 0)
                specification &= new DirectSpecification<PayToFosaEventEntry>(e => e.Apportion == payToFosaEventEntryFilter);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            return specification & new DirectSpecification<PayToFosaEventEntry>(e => e.Remarks.ToLower().Contains(text));
        }
    }
}
