/*
 * A signatory of an enrollment request, linked by EnrollmentRequestId, with name, identity card,
 * gender, relationship, address and remarks. Unlike a next of kin record, it has no birth date,
 * nomination or vital status.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestSignatoryAgg
{
    public class EnrollmentRequestSignatory : Entity
    {
        public Guid EnrollmentRequestId { get; set; }

        public int Salutation { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public int IdentityCardType { get; set; }

        public string IdentityCardNumber { get; set; }

        public int Gender { get; set; }

        public int Relationship { get; set; }

        public Address Address { get; set; }

        public string Remarks { get; set; }
    }
}
