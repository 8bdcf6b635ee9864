/*
 * Builds predicates for supplier listings: one with no conditions and one text search.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplierAgg
{
    public static class SupplierSpecifications
    {
        public static Specification<Supplier> DefaultSpec()
        {
            return new TrueSpecification<Supplier>();
        }

        public static Specification<Supplier> SupplierFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<Supplier>();

            // A supplier matches if the text appears in Description, Remarks, or the address
            // Email, MobileLine or City; blank text skips all five tests.
            return new DirectSpecification<Supplier>(c => c.Description.Contains(text) || c.Remarks.Contains(text) || c.Address.Email.Contains(text) || c.Address.MobileLine.Contains(text) || c.Address.City.Contains(text));
        }
    }
}
