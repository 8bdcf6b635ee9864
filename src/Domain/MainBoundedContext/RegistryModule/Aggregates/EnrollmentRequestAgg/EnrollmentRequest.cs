/*
 * An enrollment request that collects what is needed to register a member. It holds optional links
 * by nullable Id to employer, duty station, division, sector, relationship manager, membership
 * class and zone, together with identity and address value objects, the contribution, KYC bypass
 * flags, verification payloads and image Ids. It also carries status, audit and authorization
 * fields. Every property has a public setter, so this class enforces no rules on status changes.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestAgg
{
    public class EnrollmentRequest : Entity
    {
        public Guid? EmployerId { get; set; }

        public Guid? DutyStationId { get; set; }

        public Guid? AdministrativeDivisionId { get; set; }

        public Guid? EmploymentSectorId { get; set; }

        public Guid? RelationshipManagerId { get; set; }

        public Guid? MembershipClassId { get; set; }

        public virtual MembershipClass MembershipClass { get; set; }

        public Guid? ElectoralZoneId { get; set; }

        /// <summary>
        /// EnrollmentRequestEqualityComparer decides equality by this value alone. The factory
        /// never sets it, so a new request holds 0 until something else assigns it.
        /// </summary>
        public int SerialNumber { get; set; }

        public string PersonalFileNumber { get; set; }

        public string PersonalIdentificationNumber { get; set; }

        public string PayrollNumbers { get; set; }

        /// <summary>
        /// Both Individual and NonIndividual are held, and the full-text search reads fields from
        /// both.
        /// </summary>
        public Individual Individual { get; set; }

        public NonIndividual NonIndividual { get; set; }

        public Address Address { get; set; }

        public decimal MonthlyContribution { get; set; }

        public DateTime? EnrollmentDate { get; set; }

        public string RecruitedBy { get; set; }

        public string Remarks { get; set; }

        public bool BypassIprsKYCValidation { get; set; }

        public bool BypassMpesaKYCValidation { get; set; }

        public string TransID { get; set; }

        public PopulationRegisterPayload PopulationRegisterPayload { get; set; }

        public ConsumerToBusinessPayload ConsumerToBusinessPayload { get; set; }

        public int Origin { get; set; }

        public string OriginIdentifier { get; set; }

        public Guid? PassportImageId { get; set; }

        public Guid? SignatureImageId { get; set; }

        public Guid? IdentityCardBackSideImageId { get; set; }

        public Guid? IdentityCardFrontSideImageId { get; set; }

        /// <summary>
        /// A raw byte whose values are not defined in this class; a new request holds 0.
        /// </summary>
        public byte Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
