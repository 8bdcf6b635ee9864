/*
 * Holds one signatory named on an enrollment request: names, identity card, coded gender,
 * salutation and relationship, flattened address parts and audit fields. It has no behaviour of
 * its own, and EnrollmentRequestSignatoryDTOEqualityComparer supplies the equality rules.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class EnrollmentRequestSignatoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressInternet { get; set; }

        public string AddressLandLine { get; set; }

        public string AddressMobileLine { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressStreet { get; set; }

        /// <summary>
        /// Parent enrollment request, and part of the equality key together with the names, card
        /// number and relationship.
        /// </summary>
        public Guid EnrollmentRequestId { get; set; }

        public string FirstName { get; set; }

        public int Gender { get; set; }

        public string IdentityCardNumber { get; set; }

        public int IdentityCardType { get; set; }

        public string LastName { get; set; }

        public int Relationship { get; set; }

        public string Remarks { get; set; }

        public int Salutation { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
