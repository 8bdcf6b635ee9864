/*
 * Holds one population register lookup. It records what was asked (branch, origin, identity type,
 * number and serial), what came back (names, dates, personal details, image ids and raw
 * responses), and who authorized it. The specifications filter on Status directly and select
 * queries whose ThirdPartyResponse is still null.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.AdhocPopulationRegisterQueryAgg
{
    /// <summary>
    /// A look-up of an identity in the population register made for a branch (or for an
    /// alternate channel activation request), not for a registered customer, and its answer.
    /// </summary>
    public class AdhocPopulationRegisterQuery : Entity
    {
        public Guid BranchId { get; set; }

        /// <summary>
        /// This is null when the query is not tied to an alternate channel activation request.
        /// </summary>
        public Guid? AlternateChannelActivationRequestId { get; set; }

        public int Origin { get; set; }

        public int IdentityType { get; set; }

        /// <summary>
        /// The factory fills IdentityNumber and IdentitySerialNumber; IDNumber and SerialNumber
        /// below are separate properties it leaves null.
        /// </summary>
        public string IdentityNumber { get; set; }

        public string IdentitySerialNumber { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// Status is a byte, but AdhocPopulationRegisterQueryFullText compares it with an int
        /// argument.
        /// </summary>
        public byte Status { get; set; }

        /// <summary>
        /// The four image ids are nullable, and the factory leaves them null.
        /// </summary>
        public Guid? PhotoImageId { get; set; }

        public Guid? PhotoFromPassportImageId { get; set; }

        public Guid? SignatureImageId { get; set; }

        public Guid? FingerprintImageId { get; set; }

        public string IDNumber { get; set; }

        public string SerialNumber { get; set; }

        public int Gender { get; set; }

        public string FirstName { get; set; }

        public string OtherName { get; set; }

        public string Surname { get; set; }

        public DateTime? DateOfBirth { get; set; }

        public DateTime? DateOfDeath { get; set; }

        public DateTime? DateOfIssue { get; set; }

        public DateTime? DateOfExpiry { get; set; }

        public string ErrorResponse { get; set; }

        /// <summary>
        /// ThirdPartyNotifiableAdhocPopulationRegisterQueries selects queries where this is null.
        /// </summary>
        public string ThirdPartyResponse { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        /// <summary>
        /// This value is derived, not stored: the year of DateOfBirth as text, so a birth date in
        /// 1985 gives "1985", and a null DateOfBirth gives null.
        /// </summary>
        public string YearOfBirth
        {
            get { return DateOfBirth.HasValue ? DateOfBirth.Value.Year.ToString() : null; }
        }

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

        /// <summary>
        /// A second birth date kept apart from DateOfBirth; YearOfBirth does not read it.
        /// </summary>
        public DateTime? DateOfBirthFromPassport { get; set; }

        public string ThirdPartyWalletResponse { get; set; }
    }
}
