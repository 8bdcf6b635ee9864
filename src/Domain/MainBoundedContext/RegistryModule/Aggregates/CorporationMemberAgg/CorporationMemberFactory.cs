/*
 * Builds a corporation member from the full set of its registry values, and calls
 * GenerateNewIdentity on it before returning it.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CorporationMemberAgg
{
    public static class CorporationMemberFactory
    {
        /// <summary>
        /// Arguments are stored as given with no checks, so null strings or a null address go
        /// straight into the member.
        /// </summary>
        public static CorporationMember CreateCorporationMember(Guid corporationId, int memberType, Guid? customerId, int salutation, string firstName, string lastName, string family, string clan, string ethnicGroup, int nationality, int identityCardType, string identityCardNumber, string identityCardSerialNumber, int gender, int relationship, Address address, string remarks, bool signatory)
        {
            // The four image ids are not parameters. A new member therefore starts with
            // PassportImageId, SignatureImageId and both identity card image ids null, and they
            // can be set on the returned object.
            var corporationMember = new CorporationMember
            {
                CorporationId = corporationId,
                MemberType = memberType,
                CustomerId = customerId,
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

            corporationMember.GenerateNewIdentity();

            return corporationMember;
        }
    }
}
