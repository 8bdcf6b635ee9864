/*
 * Carries a morgue patient's full record: serial number, and the bed with its room and that room's
 * chart of account. It holds personal, identity and employment details as codes and strings, a
 * flattened address and notes. Death and registration are each split into a date and a time of
 * day. A raw byte record status, release details, a lock flag and creation details complete it.
 */
using System;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorguePatientDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int SerialNumber { get; set; }

        public Guid BedId { get; set; }

        public string BedDescription { get; set; }

        public Guid BedRoomId { get; set; }

        public string BedRoomDescription { get; set; }

        public Guid BedRoomChartOfAccountId { get; set; }

        public int IndividualType { get; set; }

        public int IndividualGender { get; set; }

        public int IndividualSalutation { get; set; }

        public string IndividualFirstName { get; set; }

        public string IndividualLastName { get; set; }

        /// <summary>
        /// IndividualBirthDate and IndividualEmploymentDate are nullable, unlike DeathDate and
        /// RegistrationDate.
        /// </summary>
        public DateTime? IndividualBirthDate { get; set; }

        public int IndividualNationality { get; set; }

        public int IndividualIdentityCardType { get; set; }

        public string IndividualIdentityCardNumber { get; set; }

        public string IndividualIdentityCardSerialNumber { get; set; }

        public int IndividualMaritalStatus { get; set; }

        public int IndividualEducationLevel { get; set; }

        public string IndividualEmploymentDesignation { get; set; }

        public int IndividualEmploymentTermsOfService { get; set; }

        public DateTime? IndividualEmploymentDate { get; set; }

        public int IndividualDisabilityType { get; set; }

        public string IndividualHudumaNumber { get; set; }

        public int IndividualRetirementAge { get; set; }

        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressStreet { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressCity { get; set; }

        public string AdditionalNotes { get; set; }

        public string PropertyNotes { get; set; }

        /// <summary>
        /// The moment of death is held in two parts. A death on the 3rd at 14:30 has DeathDate on
        /// the 3rd and DeathTime 14:30, and DeathDate.Date + DeathTime rebuilds it. Registration
        /// works the same way.
        /// </summary>
        public DateTime DeathDate { get; set; }

        public TimeSpan DeathTime { get; set; }

        public DateTime RegistrationDate { get; set; }

        public TimeSpan RegistrationTime { get; set; }

        /// <summary>
        /// RecordStatus is a raw byte. ReleasedBy and the nullable ReleasedDate hold release
        /// details.
        /// </summary>
        public byte RecordStatus { get; set; }

        public string ReleasedBy { get; set; }

        public DateTime? ReleasedDate { get; set; }

        public bool IsLocked { get; set; }

        /// <summary>
        /// Joins first and last names with a space, then trims the ends. A missing last name gives
        /// "Ann" rather than "Ann ", null parts format as empty, and two null names give an empty
        /// string.
        /// </summary>
        public string FullName
        {
            get { return string.Format("{0} {1}", IndividualFirstName, IndividualLastName).Trim(); }
        }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
