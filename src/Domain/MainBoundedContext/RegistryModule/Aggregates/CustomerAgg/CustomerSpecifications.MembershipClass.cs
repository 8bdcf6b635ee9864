/*
 * Customer filters that depend on the membership class. One matches the class's customer type
 * together with the shared full text search; the other matches the customer type and a list of
 * member numbers.
 */
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg
{
    public static partial class CustomerSpecifications
    {
        public static Specification<Customer> CustomerWithMembershipClassCustomerType(int customerType, string text, int customerFilter, int sqlTextSearchMode)
        {
            return new DirectSpecification<Customer>(c => c.MembershipClass.CustomerType == customerType) & CustomerFullText(text, customerFilter, sqlTextSearchMode);
        }

        public static Specification<Customer> CustomersWithMemberNumbers(int customerType, string[] memberNumbers)
        {
            // Entries are trimmed and parsed, and unparseable, null or negative entries are
            // dropped. So ["12", " 7 ", "abc", null, "-3"] yields [12, 7], and a null array yields
            // an empty list that matches no customer.
            var numbers = (memberNumbers ?? new string[0]).Select(x => int.TryParse((x ?? string.Empty).Trim(), out var number) ? number : -1).Where(x => x >= 0).ToArray();

            return new DirectSpecification<Customer>(c => c.MembershipClass.CustomerType == customerType && numbers.Contains(c.MemberNumber));
        }
    }
}
