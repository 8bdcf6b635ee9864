/*
 * A next of kin record for an enrollment request, linked by EnrollmentRequestId, holding personal
 * details, an address and vital status. The four Is flags are independent, so one record can be
 * next of kin, nominee, benevolent child and spouse at once.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestNextOfKinAgg
{
    public class EnrollmentRequestNextOfKin : Entity
    {
        public Guid EnrollmentRequestId { get; set; }

        public int Salutation { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public DateTime? BirthDate { get; set; }

        public int EducationLevel { get; set; }

        public int IdentityCardType { get; set; }

        public string IdentityCardNumber { get; set; }

        public string IdentityCardSerialNumber { get; set; }

        public int Gender { get; set; }

        public int Relationship { get; set; }

        public Address Address { get; set; }

        /// <summary>
        /// Stored as a double; this class places no range on it and does not check the total across
        /// records.
        /// </summary>
        public double NominatedPercentage { get; set; }

        public int VitalStatus { get; set; }

        public DateTime? VitalStatusDate { get; set; }

        public string Remarks { get; set; }

        public bool IsNextOfKin { get; set; }

        public bool IsNominee { get; set; }

        public bool IsBenevolentChild { get; set; }

        public bool IsBenevolentSpouse { get; set; }
    }
}
