/*
 * Holds one member of a partnership: names, family, clan and ethnic group, coded nationality,
 * identity card type, gender and relationship, and flattened address parts. It also carries a
 * signatory flag and optional ids of passport, signature and identity card images.
 * PartnershipMemberDTOEqualityComparer defines when two such records match.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class PartnershipMemberDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid PartnershipId { get; set; }

        public int Salutation { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Family { get; set; }

        public string Clan { get; set; }

        public string EthnicGroup { get; set; }

        public int Nationality { get; set; }

        public int IdentityCardType { get; set; }

        public string IdentityCardNumber { get; set; }

        public string IdentityCardSerialNumber { get; set; }

        public int Gender { get; set; }

        public int Relationship { get; set; }

        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressStreet { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressLandLine { get; set; }

        public string AddressMobileLine { get; set; }

        public string AddressInternet { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// Plain flag; nothing here limits how many members of one partnership may be signatories.
        /// </summary>
        public bool Signatory { get; set; }

        /// <summary>
        /// The image references are nullable Guids, so a member without a captured image keeps null
        /// rather than Guid.Empty.
        /// </summary>
        public Guid? PassportImageId { get; set; }

        public Guid? SignatureImageId { get; set; }

        public Guid? IdentityCardBackSideImageId { get; set; }

        public Guid? IdentityCardFrontSideImageId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
