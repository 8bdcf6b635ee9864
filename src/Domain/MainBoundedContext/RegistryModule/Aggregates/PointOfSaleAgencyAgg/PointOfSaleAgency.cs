/*
 * Holds a point-of-sale agency run by a customer, with separate float and commission customer
 * account ids, a description, the commercial activity, a registration date, an Address value
 * object and a personal identification number.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyAgg
{
    public class PointOfSaleAgency : Entity
    {
        public Guid CustomerId { get; set; }

        public Guid FloatCustomerAccountId { get; set; }

        public Guid CommissionCustomerAccountId { get; set; }

        public string Description { get; set; }

        public string CommercialActivity { get; set; }

        public DateTime RegistrationDate { get; set; }

        public Address Address { get; set; }

        public string PersonalIdentificationNumber { get; set; }
    }
}
