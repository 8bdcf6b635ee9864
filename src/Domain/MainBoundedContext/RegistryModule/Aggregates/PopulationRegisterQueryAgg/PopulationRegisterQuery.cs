/*
 * Record of one identity lookup for a customer at a branch. It starts with the supplied identity
 * type, number and serial, remarks and a byte status. The factory sets only those, so the person
 * details, image ids, responses and authorization fields stay at their defaults until set
 * elsewhere.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PopulationRegisterQueryAgg
{
    public class PopulationRegisterQuery : Entity
    {
        public Guid BranchId { get; set; }

        public Guid CustomerId { get; set; }

        public int IdentityType { get; set; }

        public string IdentityNumber { get; set; }

        public string IdentitySerialNumber { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// Status is stored as a byte. The specifications compare it either with an int status
        /// argument or with PopulationRegisterQueryStatus values cast to byte.
        /// </summary>
        public byte Status { get; set; }

        /// <summary>
        /// These four nullable image ids stay null unless set; the factory leaves all of them
        /// unset.
        /// </summary>
        public Guid? PhotoImageId { get; set; }

        public Guid? PhotoFromPassportImageId { get; set; }

        public Guid? SignatureImageId { get; set; }

        public Guid? FingerprintImageId { get; set; }

        /// <summary>
        /// IDNumber and SerialNumber are separate from IdentityNumber and IdentitySerialNumber,
        /// which hold what the factory was given.
        /// </summary>
        public string IDNumber { get; set; }

        public string SerialNumber { get; set; }

        public string Gender { get; set; }

        public string FirstName { get; set; }

        public string OtherName { get; set; }

        public string Surname { get; set; }

        public string Pin { get; set; }

        public string Citizenship { get; set; }

        public string Family { get; set; }

        public string Clan { get; set; }

        public string EthnicGroup { get; set; }

        public string Occupation { get; set; }

        public string PlaceOfBirth { get; set; }

        public string PlaceOfDeath { get; set; }

        public string PlaceOfLive { get; set; }

        public string RegOffice { get; set; }

        public DateTime? DateOfBirth { get; set; }

        public DateTime? DateOfBirthFromPassport { get; set; }

        public DateTime? DateOfDeath { get; set; }

        public DateTime? DateOfIssue { get; set; }

        public DateTime? DateOfExpiry { get; set; }

        public string ErrorResponse { get; set; }

        /// <summary>
        /// A null ThirdPartyResponse is one of the conditions
        /// ThirdPartyNotifiablePopulationRegisterQueries tests for.
        /// </summary>
        public string ThirdPartyResponse { get; set; }

        public string ThirdPartyWalletResponse { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
