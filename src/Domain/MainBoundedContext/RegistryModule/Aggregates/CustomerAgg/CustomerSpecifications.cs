/*
 * Builds the customer queries used for lookups and searches. CustomerFullText is the shared text
 * search. Most other filters join one exact condition to it with &, so with blank text they reduce
 * to that condition alone. The remaining methods match one field exactly, a date range, or an id
 * or number list, and ParseNumber supplies the numeric part of the text search.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg
{
    /// <summary>
    /// Text searches match the text in the customer's names, numbers, references and contacts;
    /// an empty text matches every customer. The filter and search-mode arguments are accepted
    /// for the callers' sake: every search here is a plain containment match.
    /// </summary>
    public static partial class CustomerSpecifications
    {
        /// <summary>
        /// The specification that matches every customer; it is returned when there is no text to
        /// search.
        /// </summary>
        public static Specification<Customer> DefaultSpec()
        {
            return new TrueSpecification<Customer>();
        }

        public static Specification<Customer> CustomerFullText(string text, int customerFilter, int sqlTextSearchMode)
        {
            // Null, empty or whitespace text falls back to matching every customer.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // Parsing lets a numeric search also hit serial and member numbers: " 123 " parses to
            // 123, while "ABC" gives -1.
            var serialNumber = ParseNumber(text);

            // Unlike the other text searches in this module, the text here is neither trimmed nor
            // lowered. The containment tests use it exactly as given, while ParseNumber trims its
            // own copy.
            return new DirectSpecification<Customer>(c =>
                c.Individual.FirstName.Contains(text) || c.Individual.LastName.Contains(text) || c.Individual.IdentityCardNumber.Contains(text)
                || c.NonIndividual.Description.Contains(text) || c.NonIndividual.RegistrationNumber.Contains(text)
                || c.AccountNumber.Contains(text) || c.PersonalFileNumber.Contains(text) || c.PersonalIdentificationNumber.Contains(text)
                || c.Reference1.Contains(text) || c.Reference2.Contains(text) || c.Reference3.Contains(text)
                || c.Address.MobileLine.Contains(text) || c.Address.Email.Contains(text)
                || c.SerialNumber == serialNumber || c.MemberNumber == serialNumber);
        }

        public static Specification<Customer> CustomerRecordStatus(int recordStatus, string text, int customerFilter, int sqlTextSearchMode)
        {
            return new DirectSpecification<Customer>(c => c.RecordStatus == recordStatus) & CustomerFullText(text, customerFilter, sqlTextSearchMode);
        }

        public static Specification<Customer> CustomerWithEmployerId(Guid employerId, string text, int customerFilter, int sqlTextSearchMode)
        {
            return new DirectSpecification<Customer>(c => c.EmployerId == employerId) & CustomerFullText(text, customerFilter, sqlTextSearchMode);
        }

        public static Specification<Customer> CustomerWithDutyStationId(Guid dutyStationId, string text, int customerFilter, int sqlTextSearchMode)
        {
            return new DirectSpecification<Customer>(c => c.DutyStationId == dutyStationId) & CustomerFullText(text, customerFilter, sqlTextSearchMode);
        }

        /// <summary>
        /// A null id array becomes an empty one. No customer id is contained in it, so the result
        /// matches nothing.
        /// </summary>
        public static Specification<Customer> CustomersWithIds(string text, int customerFilter, int sqlTextSearchMode, Guid[] customerIds)
        {
            var ids = customerIds ?? new Guid[0];

            return new DirectSpecification<Customer>(c => ids.Contains(c.Id)) & CustomerFullText(text, customerFilter, sqlTextSearchMode);
        }

        public static Specification<Customer> CustomersWithMembershipStatusAndIds(int membershipStatus, string text, int customerFilter, int sqlTextSearchMode, Guid[] customerIds)
        {
            // The text search is added inside CustomersWithIds, so it is applied only once.
            return new DirectSpecification<Customer>(c => c.MembershipStatus == membershipStatus) & CustomersWithIds(text, customerFilter, sqlTextSearchMode, customerIds);
        }

        public static Specification<Customer> CustomersWithMembershipStatusAndEmployerIds(int membershipStatus, string text, int customerFilter, int sqlTextSearchMode, Guid[] employerIds)
        {
            // A null employer array becomes an empty one, which matches no customer.
            var ids = employerIds ?? new Guid[0];

            // Customers with no employer fail the HasValue test before the list is checked.
            return new DirectSpecification<Customer>(c => c.MembershipStatus == membershipStatus && c.EmployerId.HasValue && ids.Contains(c.EmployerId.Value))
                & CustomerFullText(text, customerFilter, sqlTextSearchMode);
        }

        public static Specification<Customer> ActiveCustomerIndividualIdentityCardNumber(string identityCardNumber, int sqlTextSearchMode, bool matchExact)
        {
            // Both branches skip locked customers. matchExact selects equality; otherwise any
            // identity card number that contains the value matches, so "123" also finds "A1234".
            if (matchExact)
                return new DirectSpecification<Customer>(c => !c.IsLocked && c.Individual.IdentityCardNumber == identityCardNumber);

            return new DirectSpecification<Customer>(c => !c.IsLocked && c.Individual.IdentityCardNumber.Contains(identityCardNumber));
        }

        public static Specification<Customer> ActiveCustomerNonIndividualRegistrationNumber(string registrationNumber)
        {
            // The registration number must match exactly, and locked customers are skipped.
            return new DirectSpecification<Customer>(c => !c.IsLocked && c.NonIndividual.RegistrationNumber == registrationNumber);
        }

        public static Specification<Customer> CustomerEmailAddress(string emailAddress)
        {
            return new DirectSpecification<Customer>(c => c.Address.Email == emailAddress);
        }

        public static Specification<Customer> CustomerMobileLine(string mobileLine)
        {
            return new DirectSpecification<Customer>(c => c.Address.MobileLine == mobileLine);
        }

        public static Specification<Customer> CustomerMemberNumber(int memberNumber)
        {
            return new DirectSpecification<Customer>(c => c.MemberNumber == memberNumber);
        }

        public static Specification<Customer> CustomerSerialNumber(int serialNumber)
        {
            return new DirectSpecification<Customer>(c => c.SerialNumber == serialNumber);
        }

        public static Specification<Customer> CustomerWithDateRange(DateTime startDate, DateTime endDate)
        {
            // Both bounds are inclusive. With an end date at midnight, records created later that
            // same day fall outside the range.
            return new DirectSpecification<Customer>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate);
        }

        public static Specification<Customer> CustomersWithIdentificationNumbers(string[] identityCardNumbers)
        {
            // A null list matches no customer. Only individuals' identity card numbers are
            // compared, and they must match exactly.
            var numbers = identityCardNumbers ?? new string[0];

            return new DirectSpecification<Customer>(c => numbers.Contains(c.Individual.IdentityCardNumber));
        }

        private static int ParseNumber(string text)
        {
            // Returns -1 when the trimmed text is not a 32-bit integer, such as "12a" or a number
            // above int.MaxValue.
            return int.TryParse(text.Trim(), out var number) ? number : -1;
        }
    }
}
