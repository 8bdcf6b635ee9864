/*
 * Builds query filters for enrollment requests: by identity card number, exact or partial, by
 * registration number, by TransID, and a full-text search inside a created-date window. Search
 * text is trimmed and lowercased, and the fields are lowercased too, so matching ignores case.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestAgg
{
    public static class EnrollmentRequestSpecifications
    {
        public static Specification<EnrollmentRequest> EnrollmentRequestIndividualIdentityCardNumber(string identityCardNumber, bool matchExact)
        {
            // A blank card number matches no request, whereas blank full-text search only drops
            // the text condition.
            if (string.IsNullOrWhiteSpace(identityCardNumber))
                return new DirectSpecification<EnrollmentRequest>(c => false);

            identityCardNumber = identityCardNumber.Trim().ToLower();

            // Exact mode compares the whole lowercased number; otherwise any number containing the
            // text matches.
            if (matchExact)
                return new DirectSpecification<EnrollmentRequest>(c => c.Individual.IdentityCardNumber.ToLower() == identityCardNumber);

            return new DirectSpecification<EnrollmentRequest>(c => c.Individual.IdentityCardNumber.ToLower().Contains(identityCardNumber));
        }

        public static Specification<EnrollmentRequest> EnrollmentRequestNonIndividualRegistrationNumber(string registrationNumber)
        {
            // Null becomes an empty string, so a null input matches only requests whose
            // registration number is empty.
            registrationNumber = (registrationNumber ?? string.Empty).Trim().ToLower();

            return new DirectSpecification<EnrollmentRequest>(c => c.NonIndividual.RegistrationNumber.ToLower() == registrationNumber);
        }

        public static Specification<EnrollmentRequest> EnrollmentRequestTransID(string transId)
        {
            // Plain equality with no trimming or lowercasing, so case and spaces must match
            // exactly.
            return new DirectSpecification<EnrollmentRequest>(c => c.TransID == transId);
        }

        public static Specification<EnrollmentRequest> EnrollmentRequestFullText(DateTime startDate, DateTime endDate, string text, int enrollmentRequestFilter)
        {
            var fromDate = startDate.Date;
            // The end day is included by using the next midnight as an exclusive bound. For
            // example, a start of day 3 at 14:00 and an end of day 5 at 09:00 give a window from
            // day 3 00:00 up to, but not including, day 6 00:00.
            var toDate = endDate.Date.AddDays(1);

            Specification<EnrollmentRequest> specification = new DirectSpecification<EnrollmentRequest>(c => c.CreatedDate >= fromDate && c.CreatedDate < toDate);

            // Blank text leaves only the date condition. Otherwise the text must appear in at
            // least one listed field, and that condition is ANDed with the dates.
            if (!string.IsNullOrWhiteSpace(text))
            {
                text = text.Trim().ToLower();

                specification &= new DirectSpecification<EnrollmentRequest>(c => c.Individual.FirstName.ToLower().Contains(text)
                    || c.Individual.LastName.ToLower().Contains(text)
                    || c.Individual.IdentityCardNumber.ToLower().Contains(text)
                    || c.NonIndividual.Description.ToLower().Contains(text)
                    || c.NonIndividual.RegistrationNumber.ToLower().Contains(text)
                    || c.PersonalFileNumber.ToLower().Contains(text)
                    || c.Address.MobileLine.ToLower().Contains(text)
                    || c.TransID.ToLower().Contains(text));
            }

            return specification;
        }
    }
}
