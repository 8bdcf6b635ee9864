/*
 * Stores one identity scrub lookup: the identity asked about, its status and transaction codes,
 * the raw responses, and the personal and employment details returned.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.IdentityScrubQueryAgg
{
    public class IdentityScrubQuery : Entity
    {
        public byte Type { get; set; }

        public byte IdentityType { get; set; }

        public string IdentityNumber { get; set; }

        /// <summary>
        /// The notifiable-query filter matches this against
        /// CreditReferenceBureauQueryStatus.Successful.
        /// </summary>
        public byte Status { get; set; }

        /// <summary>
        /// The TransactionId specification looks this up by exact match.
        /// </summary>
        public string TransactionId { get; set; }

        public bool HasError { get; set; }

        public string APICode { get; set; }

        public string APICodeDescription { get; set; }

        public string ThirdPartyResponse { get; set; }

        public string ThirdPartyWalletResponse { get; set; }

        public string FullName { get; set; }

        public string Gender { get; set; }

        /// <summary>
        /// Nullable, so a missing date stays null rather than taking a default DateTime.
        /// </summary>
        public DateTime? DateOfBirth { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string PhysicalAddress { get; set; }

        public string PostalAddress { get; set; }

        public string EmploymentName { get; set; }

        public DateTime? EmploymentDate { get; set; }
    }
}
