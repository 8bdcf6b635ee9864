/*
 * Carries one next of kin of a morgue patient. It holds the patient's id and full name, and
 * salutation, identity card type, gender and relationship as integer codes. It also holds names,
 * identity card number, a flattened address, remarks and a primary flag.
 */
using System;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorguePatientNextOfKinDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid MorguePatientId { get; set; }

        /// <summary>
        /// MorguePatientFullName is a stored copy, not derived from MorguePatientId here.
        /// </summary>
        public string MorguePatientFullName { get; set; }

        public int Salutation { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Joins FirstName and LastName with a space and trims, so a missing last name leaves no
        /// trailing space.
        /// </summary>
        public string FullName
        {
            get { return string.Format("{0} {1}", FirstName, LastName).Trim(); }
        }

        public int IdentityCardType { get; set; }

        public string IdentityCardNumber { get; set; }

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

        public string Remarks { get; set; }

        public bool IsPrimary { get; set; }
    }
}
