/*
 * Holds a customer's registry record: optional keys to branch, employer, duty station and other
 * reference data, serial, member and account numbers, the Individual or NonIndividual details,
 * address, image ids, status codes and monthly contribution. The two lock flags have private
 * setters, so only Lock, UnLock, LockGuaranteeing and UnlockGuaranteeing change them. The
 * ActiveCustomer specifications skip customers whose IsLocked is set.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg
{
    /// <summary>
    /// A member of the society: a person (Individual) or a body (NonIndividual). Partial, so the
    /// parts that own the referenced aggregates can add their navigations.
    /// </summary>
    public partial class Customer : Entity
    {
        public Guid? BranchId { get; set; }

        public Guid? EmployerId { get; set; }

        public Guid? DutyStationId { get; set; }

        public Guid? AdministrativeDivisionId { get; set; }

        public Guid? EnrollmentRequestId { get; set; }

        public Guid? EmploymentSectorId { get; set; }

        public Guid? RelationshipManagerId { get; set; }

        public Guid? MembershipClassId { get; set; }

        public Guid? ElectoralZoneId { get; set; }

        public Guid? DividendCodeId { get; set; }

        /// <summary>
        /// SerialNumber feeds PaddedSerialNumber, equality in CustomerEqualityComparer, and the
        /// numeric branch of CustomerFullText.
        /// </summary>
        public int SerialNumber { get; set; }

        /// <summary>
        /// MemberNumber is shown with the membership class prefix and suffix by
        /// FormattedMemberNumber, and is matched as a list by CustomersWithMemberNumbers.
        /// </summary>
        public int MemberNumber { get; set; }

        public string AccountNumber { get; set; }

        public string PersonalFileNumber { get; set; }

        public string PersonalIdentificationNumber { get; set; }

        public virtual Individual Individual { get; set; }

        public virtual NonIndividual NonIndividual { get; set; }

        public virtual Address Address { get; set; }

        public string Reference1 { get; set; }

        public string Reference2 { get; set; }

        public string Reference3 { get; set; }

        public Guid? PassportImageId { get; set; }

        public Guid? SignatureImageId { get; set; }

        public Guid? IdentityCardFrontSideImageId { get; set; }

        public Guid? IdentityCardBackSideImageId { get; set; }

        public DateTime? RegistrationDate { get; set; }

        public string RecruitedBy { get; set; }

        public string Remarks { get; set; }

        public int RecordStatus { get; set; }

        public int MembershipStatus { get; set; }

        public DateTime? MembershipTerminationDate { get; set; }

        public int Origin { get; set; }

        public string OriginIdentifier { get; set; }

        public decimal MonthlyContribution { get; set; }

        public bool IsTaxExempt { get; set; }

        /// <summary>
        /// Read by the ActiveCustomer specifications, which exclude a customer while it is true.
        /// </summary>
        public bool IsLocked { get; private set; }

        /// <summary>
        /// Kept apart from IsLocked: LockGuaranteeing and UnlockGuaranteeing set it without
        /// touching IsLocked, and none of the specifications shown test it.
        /// </summary>
        public bool IsGuaranteeingLocked { get; private set; }

        /// <summary>
        /// The individual's first and last names, or the body's description.
        /// </summary>
        public string FullName
        {
            get
            {
                // An Individual whose first and last names are both blank falls through to the
                // NonIndividual. When both parts are present and the person has a name, the
                // person's name wins.
                if (Individual != null && (!string.IsNullOrWhiteSpace(Individual.FirstName) || !string.IsNullOrWhiteSpace(Individual.LastName)))
                    return string.Format("{0} {1}", Individual.FirstName, Individual.LastName).Trim();

                // If neither part gives a name, the result is null.
                return NonIndividual != null ? NonIndividual.Description : null;
            }
        }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }

        public void LockGuaranteeing()
        {
            IsGuaranteeingLocked = true;
        }

        public void UnlockGuaranteeing()
        {
            IsGuaranteeingLocked = false;
        }
    }
}
