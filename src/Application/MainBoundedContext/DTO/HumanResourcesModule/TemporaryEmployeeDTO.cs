/*
 * Carries a temporary employee in one flat object. It holds the branch, designation and optional
 * department, the person's details under Individual names, and the contact data under Address
 * names. It also holds identifier numbers, blood group, employment status, hire and release dates,
 * remarks, image references, lock flag and creation date. Enumerated values such as gender,
 * salutation and marital status travel as int codes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class TemporaryEmployeeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public Guid DesignationId { get; set; }

        public Guid? DepartmentId { get; set; }

        public int IndividualType { get; set; }

        public int IndividualGender { get; set; }

        public int IndividualSalutation { get; set; }

        /// <summary>
        /// Only first and last name carry Required here; every other field, including identity
        /// numbers and contact lines, may be null or empty and still validate.
        /// </summary>
        [Required(ErrorMessage = "First name is required.")]
        public string IndividualFirstName { get; set; }

        [Required(ErrorMessage = "Last name is required.")]
        public string IndividualLastName { get; set; }

        /// <summary>
        /// Birth date is nullable while HireDate is not, so an unset hire date reads as
        /// DateTime.MinValue rather than null.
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

        /// <summary>
        /// Defaults to 0 when not set; no range is enforced here.
        /// </summary>
        public int IndividualRetirementAge { get; set; }

        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressStreet { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressLandLine { get; set; }

        public string AddressMobileLine { get; set; }

        public string PersonalIdentificationNumber { get; set; }

        public string NationalSocialSecurityFundNumber { get; set; }

        public string NationalHospitalInsuranceFundNumber { get; set; }

        public int BloodGroup { get; set; }

        public int EmploymentStatus { get; set; }

        public DateTime HireDate { get; set; }

        public DateTime? ReleaseDate { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// The four image fields hold optional Guid references, not image content.
        /// </summary>
        public Guid? PassportImageId { get; set; }

        public Guid? SignatureImageId { get; set; }

        public Guid? IdentityCardBackSideImageId { get; set; }

        public Guid? IdentityCardFrontSideImageId { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
