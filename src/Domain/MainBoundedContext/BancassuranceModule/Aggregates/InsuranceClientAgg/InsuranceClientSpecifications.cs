/*
 * Builds query predicates over insurance clients: exact lookups by identity card, registration
 * number or customer id, a type-scoped free-text search, and a filter for recent clients not yet
 * sent to the third party. Each method returns a new specification, and the search builds its
 * result by joining smaller specifications with the & and | operators.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClientAgg
{
    public static class InsuranceClientSpecifications
    {
        /// <summary>
        /// Both the individual type and an exact card number must match, so a non-individual client
        /// holding the same number is not returned.
        /// </summary>
        public static Specification<InsuranceClient> IndividualIdentityCardNumber(string identityCardNumber)
        {
            return new DirectSpecification<InsuranceClient>(c => c.Type == (int)InsuranceClientType.Individual && c.Individual.IdentityCardNumber == identityCardNumber);
        }

        public static Specification<InsuranceClient> NonIndividualRegistrationNumber(string registrationNumber)
        {
            return new DirectSpecification<InsuranceClient>(c => c.Type == (int)InsuranceClientType.NonIndividual && c.NonIndividual.RegistrationNumber == registrationNumber);
        }

        public static Specification<InsuranceClient> CustomerId(Guid customerId)
        {
            return new DirectSpecification<InsuranceClient>(c => c.CustomerId == customerId);
        }

        public static Specification<InsuranceClient> InsuranceClientFullText(string text, int type, int insuranceClientFilter)
        {
            // The type condition is part of every result, including the blank-text case.
            Specification<InsuranceClient> specification = new DirectSpecification<InsuranceClient>(c => c.Type == type);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Trims and lowercases the search text once, so each comparison below only has to
            // lowercase its column; for example, "  Ann " becomes "ann". The mobile line
            // comparison does not lowercase its column.
            text = text.Trim().ToLower();

            var name = new DirectSpecification<InsuranceClient>(c => c.Individual.FirstName.ToLower().Contains(text)
                || c.Individual.LastName.ToLower().Contains(text) || c.NonIndividual.Description.ToLower().Contains(text));
            var identificationNumber = new DirectSpecification<InsuranceClient>(c => c.Individual.IdentityCardNumber.ToLower().Contains(text)
                || c.NonIndividual.RegistrationNumber.ToLower().Contains(text) || c.PersonalIdentificationNumber.ToLower().Contains(text));
            var mobileLine = new DirectSpecification<InsuranceClient>(c => c.Address.MobileLine.Contains(text));

            // Any filter value other than the three named cases goes to default, which ORs the
            // name, identification number and mobile line checks, still ANDed with the type.
            switch ((InsuranceClientFilter)insuranceClientFilter)
            {
                case InsuranceClientFilter.Name:
                    return specification & name;
                case InsuranceClientFilter.IdentificationNumber:
                    return specification & identificationNumber;
                case InsuranceClientFilter.MobileLine:
                    return specification & mobileLine;
                default:
                    return specification & (name | identificationNumber | mobileLine);
            }
        }

        public static Specification<InsuranceClient> ThirdPartyNotifiableQueries(int daysCap)
        {
            // The cutoff is taken from local time when the specification is built. With daysCap 7,
            // it matches clients created in the last seven days that have not been notified.
            var earliest = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<InsuranceClient>(c => !c.IsThirdPartyNotified && c.CreatedDate >= earliest);
        }
    }
}
