/*
 * Builds query specifications for emolument batch entries: by batch, by batch and customer, a
 * searchable status listing within one batch, and two time-capped work queues that pick entries
 * ready for posting or for autowire notification. Larger filters are made by ANDing or ORing
 * smaller DirectSpecification predicates.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentBatchEntryAgg
{
    public static class EmolumentBatchEntrySpecifications
    {
        public static Specification<EmolumentBatchEntry> EmolumentBatchEntryWithEmolumentBatchId(Guid emolumentBatchId)
        {
            return new DirectSpecification<EmolumentBatchEntry>(e => e.EmolumentBatchId == emolumentBatchId);
        }

        public static Specification<EmolumentBatchEntry> EmolumentBatchEntryWithEmolumentBatchIdAndCustomerId(Guid emolumentBatchId, Guid customerId)
        {
            // Matches through the CustomerAccount navigation, so the customer id is that account's
            // CustomerId, not a field on the entry.
            return new DirectSpecification<EmolumentBatchEntry>(e => e.EmolumentBatchId == emolumentBatchId && e.CustomerAccount.CustomerId == customerId);
        }

        public static Specification<EmolumentBatchEntry> EmolumentBatchEntryWithEmolumentBatchId(Guid emolumentBatchId, int status, string text, int customerFilter)
        {
            // The batch id and exact status always apply; when text is null or whitespace, nothing
            // else is added.
            var specification = EmolumentBatchEntryWithEmolumentBatchId(emolumentBatchId) & new DirectSpecification<EmolumentBatchEntry>(e => e.Status == status);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // The text is trimmed and lowercased once, and each searched field is lowercased, so a
            // search for " ABC " matches a beneficiary containing "abc".
            text = text.Trim().ToLower();

            var name = new DirectSpecification<EmolumentBatchEntry>(e => e.Beneficiary.ToLower().Contains(text) || e.Reference.ToLower().Contains(text)
                || e.CustomerAccount.Customer.Individual.FirstName.ToLower().Contains(text) || e.CustomerAccount.Customer.Individual.LastName.ToLower().Contains(text));
            var mobileLine = new DirectSpecification<EmolumentBatchEntry>(e => e.CustomerAccount.Customer.Address.MobileLine.Contains(text));

            // customerFilter is cast to CustomerFilter: Name searches only names and references,
            // MobileLine searches only the mobile line, and any other value, including undefined
            // ones, accepts a match in either.
            switch ((CustomerFilter)customerFilter)
            {
                case CustomerFilter.Name:
                    return specification & name;
                case CustomerFilter.MobileLine:
                    return specification & mobileLine;
                default:
                    return specification & (name | mobileLine);
            }
        }

        public static Specification<EmolumentBatchEntry> QueableEmolumentBatchEntries(int daysCap)
        {
            // Captured from local time when the specification is built: with daysCap 7, only
            // entries created in the seven days before that moment qualify.
            var earliest = DateTime.Now.AddDays(-daysCap);
            var pending = (byte)BatchEntryStatus.Pending;
            var authorized = (byte)BatchStatus.Authorized;

            return new DirectSpecification<EmolumentBatchEntry>(e => e.Status == pending && e.EmolumentBatch.Status == authorized && e.CreatedDate >= earliest);
        }

        public static Specification<EmolumentBatchEntry> AutowireQueableEmolumentBatchEntries(int daysCap)
        {
            var earliest = DateTime.Now.AddDays(-daysCap);
            var posted = (byte)BatchEntryStatus.Posted;

            return new DirectSpecification<EmolumentBatchEntry>(e => e.Status == posted && e.Autowire && !e.IsThirdPartyNotified && e.CreatedDate >= earliest);
        }
    }
}
