/*
 * Holds one customer row in a flat shape with underscore-separated names and no base class, unlike
 * CustomerDTO, which derives from BindingModelBase.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class CustomerBulkCopyDTO
    {
        /// <summary>
        /// Most ids here are non-nullable Guids, so an unset one reads Guid.Empty, while the four
        /// image ids below are nullable.
        /// </summary>
        public Guid Id { get; set; }

        public Guid DutyStationId { get; set; }

        public Guid EmployerId { get; set; }

        public Guid AdministrativeDivisionId { get; set; }

        public Guid EnrollmentRequestId { get; set; }

        public Guid RelationshipManagerId { get; set; }

        public Guid MembershipClassId { get; set; }

        /// <summary>
        /// SerialNumber and MemberNumber are ints and AccountNumber is a string; no padded or
        /// formatted forms are stored in this class.
        /// </summary>
        public int SerialNumber { get; set; }

        public int MemberNumber { get; set; }

        public string AccountNumber { get; set; }

        public string PersonalIdentificationNumber { get; set; }

        /// <summary>
        /// The Individual_ group and the NonIndividual_ group both sit on every row; nothing here
        /// makes them exclusive.
        /// </summary>
        public int Individual_Type { get; set; }

        public string Individual_FirstName { get; set; }

        public string Individual_LastName { get; set; }

        public int Individual_IdentityCardType { get; set; }

        public string Individual_IdentityCardNumber { get; set; }

        public string Individual_IdentityCardSerialNumber { get; set; }

        public int Individual_Salutation { get; set; }

        public int Individual_Gender { get; set; }

        public int Individual_MaritalStatus { get; set; }

        public int Individual_Nationality { get; set; }

        /// <summary>
        /// Non-nullable dates such as this one hold DateTime.MinValue unless set, so a
        /// non-individual row still carries a birth date value.
        /// </summary>
        public DateTime Individual_BirthDate { get; set; }

        public string Individual_EmploymentDesignation { get; set; }

        public int Individual_EmploymentTermsOfService { get; set; }

        public DateTime Individual_EmploymentDate { get; set; }

        public int Individual_DisabilityType { get; set; }

        public string Individual_HudumaNumber { get; set; }

        public string NonIndividual_Description { get; set; }

        public string NonIndividual_RegistrationNumber { get; set; }

        /// <summary>
        /// Likewise reads DateTime.MinValue on an individual row unless it is filled.
        /// </summary>
        public DateTime NonIndividual_DateEstablished { get; set; }

        /// <summary>
        /// Address fields are flat strings; unlike CustomerDTO, there are no internet or location
        /// fields.
        /// </summary>
        public string Address_AddressLine1 { get; set; }

        public string Address_AddressLine2 { get; set; }

        public string Address_Street { get; set; }

        public string Address_PostalCode { get; set; }

        public string Address_City { get; set; }

        public string Address_Email { get; set; }

        public string Address_LandLine { get; set; }

        public string Address_MobileLine { get; set; }

        public Guid? PassportImageId { get; set; }

        public Guid? SignatureImageId { get; set; }

        public Guid? IdentityCardFrontSideImageId { get; set; }

        public Guid? IdentityCardBackSideImageId { get; set; }

        public string Reference1 { get; set; }

        public string Reference2 { get; set; }

        public string Reference3 { get; set; }

        /// <summary>
        /// IsLocked is a plain flag and starts false.
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// RegistrationDate is separate from CreatedDate below, and both are non-nullable.
        /// </summary>
        public DateTime RegistrationDate { get; set; }

        public string RecruitedBy { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
