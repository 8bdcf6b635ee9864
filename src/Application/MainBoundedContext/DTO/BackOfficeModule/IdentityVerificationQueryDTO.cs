/*
 * Holds one identity verification record as plain auto-properties. It has the same request and
 * outcome fields as the scrub record, plus nullable ids for signature, photo and fingerprint,
 * split name parts and a wider set of returned personal details. It has no behaviour; callers set
 * and read every value.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class IdentityVerificationQueryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public byte Type { get; set; }

        public byte IdentityType { get; set; }

        public string IdentityNumber { get; set; }

        public byte Status { get; set; }

        public string TransactionId { get; set; }

        public bool HasError { get; set; }

        public string APICode { get; set; }

        public string APICodeDescription { get; set; }

        public string ThirdPartyResponse { get; set; }

        public string ThirdPartyWalletResponse { get; set; }

        /// <summary>
        /// The three image ids are nullable Guids, so a record with no linked image keeps null
        /// instead of Guid.Empty.
        /// </summary>
        public Guid? SignatureId { get; set; }

        public Guid? PhotoId { get; set; }

        public Guid? FingerprintId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string OtherName { get; set; }

        public string Surname { get; set; }

        public string Gender { get; set; }

        public DateTime? DateOfIssue { get; set; }

        public DateTime? DateOfBirth { get; set; }

        public DateTime? DateOfDeath { get; set; }

        public string Citizenship { get; set; }

        public string Clan { get; set; }

        /// <summary>
        /// Error and ErrorMessage are separate from HasError above; the class links none of them,
        /// so each must be set on its own.
        /// </summary>
        public bool Error { get; set; }

        public string ErrorMessage { get; set; }

        public string EthnicGroup { get; set; }

        public string Family { get; set; }

        public string Occupation { get; set; }

        public string PlaceOfBirth { get; set; }

        public string PlaceOfDeath { get; set; }

        public string PlaceOfLive { get; set; }

        public string RegOffice { get; set; }

        public string SerialNumber { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
