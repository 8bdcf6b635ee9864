/*
 * Carries one population register query and its result. It holds the branch and an optional
 * alternate channel activation request tied to the query, and the identity number asked for. It
 * also holds the returned names, identity and personal details, dates, places, error response and
 * remarks.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class AdhocPopulationRegisterQueryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Nullable, so a query can stand without an activation request.
        /// </summary>
        public Guid? AlternateChannelActivationRequestId { get; set; }

        public Guid BranchId { get; set; }

        /// <summary>
        /// DateOfBirth, DateOfDeath, DateOfExpiry and DateOfIssue are non-nullable, so an absent
        /// date holds DateTime's default rather than null. DateOfBirthFromPassport is the only
        /// nullable date.
        /// </summary>
        public DateTime DateOfBirth { get; set; }

        public DateTime DateOfDeath { get; set; }

        public DateTime DateOfExpiry { get; set; }

        public DateTime DateOfIssue { get; set; }

        public string ErrorResponse { get; set; }

        public string FirstName { get; set; }

        public int Gender { get; set; }

        /// <summary>
        /// IDNumber is held apart from IdentityNumber, just as SerialNumber is held apart from
        /// IdentitySerialNumber.
        /// </summary>
        public string IDNumber { get; set; }

        public string IdentityNumber { get; set; }

        public string IdentitySerialNumber { get; set; }

        public int IdentityType { get; set; }

        public int Origin { get; set; }

        public string OtherName { get; set; }

        public string Remarks { get; set; }

        public string SerialNumber { get; set; }

        public string Surname { get; set; }

        /// <summary>
        /// YearOfBirth is a string and is not derived from DateOfBirth here.
        /// </summary>
        public string YearOfBirth { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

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

        public DateTime? DateOfBirthFromPassport { get; set; }
    }
}
