/*
 * Builds predicates over vehicle personnel: all records, those of one customer, or a
 * case-insensitive search across badge, registration number and the customer's first and last
 * names.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehiclePersonnelAgg
{
    public static class VehiclePersonnelSpecifications
    {
        public static Specification<VehiclePersonnel> DefaultSpec()
        {
            return new TrueSpecification<VehiclePersonnel>();
        }

        public static Specification<VehiclePersonnel> VehiclePersonnelWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<VehiclePersonnel>(x => x.CustomerId == customerId);
        }

        public static Specification<VehiclePersonnel> VehiclePersonnelFullText(string text)
        {
            // Null or blank text returns the match-all specification.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // A match in any one of the four fields is enough, so "ab" matches badge "AB12" even
            // when no name contains it.
            return new DirectSpecification<VehiclePersonnel>(x => x.BadgeNumber.ToLower().Contains(text) || x.Vehicle.RegistrationNumber.ToLower().Contains(text)
                || x.Customer.Individual.FirstName.ToLower().Contains(text) || x.Customer.Individual.LastName.ToLower().Contains(text));
        }
    }
}
