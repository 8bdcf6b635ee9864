/*
 * Holds one next-of-kin or nominee record attached to a customer: personal and identity details,
 * coded salutation, gender, relationship and education values, flattened address parts, a
 * nominated percentage, vital status and role flags. NextOfKinDTOEqualityComparer defines when two
 * such records count as the same.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class NextOfKinDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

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

        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressStreet { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressLandLine { get; set; }

        public string AddressMobileLine { get; set; }

        public string AddressInternet { get; set; }

        /// <summary>
        /// A double with no range check here. Nothing in this class ties it to IsNominee or checks
        /// that percentages across a customer's records add up.
        /// </summary>
        public double NominatedPercentage { get; set; }

        public int VitalStatus { get; set; }

        public DateTime? VitalStatusDate { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// The four role flags are independent booleans, so one record can hold several roles at
        /// once.
        /// </summary>
        public bool IsNextOfKin { get; set; }

        public bool IsNominee { get; set; }

        public bool IsBenevolentChild { get; set; }

        public bool IsBenevolentSpouse { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
