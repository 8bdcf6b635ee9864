/*
 * Builds a PartnershipMember for a partnership from its personal, identity, address and signatory
 * values, then assigns its identity.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PartnershipMemberAgg
{
    public static class PartnershipMemberFactory
    {
        public static PartnershipMember CreatePartnershipMember(Guid partnershipId, int salutation, string firstName, string lastName, string family, string clan, string ethnicGroup, int nationality, int identityCardType, string identityCardNumber, string identityCardSerialNumber, int gender, int relationship, Address address, string remarks, bool signatory)
        {
            // Every property except the four image ids is set here; those stay null until they are
            // set elsewhere.
            var partnershipMember = new PartnershipMember
            {
                PartnershipId = partnershipId,
                Salutation = salutation,
                FirstName = firstName,
                LastName = lastName,
                Family = family,
                Clan = clan,
                EthnicGroup = ethnicGroup,
                Nationality = nationality,
                IdentityCardType = identityCardType,
                IdentityCardNumber = identityCardNumber,
                IdentityCardSerialNumber = identityCardSerialNumber,
                Gender = gender,
                Relationship = relationship,
                Address = address,
                Remarks = remarks,
                Signatory = signatory
            };

            // Identity comes from the Entity base after all the values are in place, so the
            // returned member is complete apart from its images.
            partnershipMember.GenerateNewIdentity();

            return partnershipMember;
        }
    }
}
