/*
 * Data holder for a person tied to a point-of-sale agency by PointOfSaleAgencyId. It holds names,
 * designation, an optional birth date, identity card details and an Address value. Salutation,
 * IdentityCardType and Nationality are stored as plain ints, and this class has no mapping for
 * them.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyOwnerAgg
{
    public class PointOfSaleAgencyOwner : Entity
    {
        public Guid PointOfSaleAgencyId { get; set; }

        public int Salutation { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Designation { get; set; }

        public DateTime? BirthDate { get; set; }

        public int IdentityCardType { get; set; }

        public string IdentityCardNumber { get; set; }

        public string IdentityCardSerialNumber { get; set; }

        public int Nationality { get; set; }

        public Address Address { get; set; }
    }
}
