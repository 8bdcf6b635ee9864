/*
 * Filters membership classes, with a default that matches every class and a case-insensitive
 * search over description, prefix and suffix.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassAgg
{
    public static class MembershipClassSpecifications
    {
        public static Specification<MembershipClass> DefaultSpec()
        {
            return new TrueSpecification<MembershipClass>();
        }

        public static Specification<MembershipClass> MembershipClassFullText(string text)
        {
            // Null or blank text falls back to DefaultSpec and matches every class.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // A hit in any one of the three fields is enough.
            return new DirectSpecification<MembershipClass>(c => c.Description.ToLower().Contains(text)
                || c.Prefix.ToLower().Contains(text)
                || c.Suffix.ToLower().Contains(text));
        }
    }
}
