/*
 * Holds a member of a partnership: personal, family and identity details, nationality,
 * relationship, an Address value object, remarks, a signatory flag, and optional ids of passport,
 * signature and identity card images.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PartnershipMemberAgg
{
    public class PartnershipMember : Entity
    {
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

        public Address Address { get; set; }

        public string Remarks { get; set; }

        public bool Signatory { get; set; }

        /// <summary>
        /// The four image ids are nullable and PartnershipMemberFactory does not set them, so a new
        /// member has no images until they are attached.
        /// </summary>
        public Guid? PassportImageId { get; set; }

        public Guid? SignatureImageId { get; set; }

        public Guid? IdentityCardBackSideImageId { get; set; }

        public Guid? IdentityCardFrontSideImageId { get; set; }
    }
}
