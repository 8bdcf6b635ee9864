/*
 * Entity for a temporary staff member. It holds branch and designation ids and an optional
 * department id, personal details in Individual and Address, statutory numbers, employment status
 * and dates, ids of linked images, and a lock flag.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.TemporaryEmployeeAgg
{
    public class TemporaryEmployee : Entity
    {
        public Guid BranchId { get; set; }

        public Guid DesignationId { get; set; }

        public Guid? DepartmentId { get; set; }

        public virtual Individual Individual { get; set; }

        public virtual Address Address { get; set; }

        public string PersonalIdentificationNumber { get; set; }

        public string NationalSocialSecurityFundNumber { get; set; }

        public string NationalHospitalInsuranceFundNumber { get; set; }

        public int BloodGroup { get; set; }

        public int EmploymentStatus { get; set; }

        public DateTime HireDate { get; set; }

        /// <summary>
        /// Nullable; it is null when no release date is set.
        /// </summary>
        public DateTime? ReleaseDate { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// The four image ids are nullable, and null means no image of that kind is linked.
        /// </summary>
        public Guid? PassportImageId { get; set; }

        public Guid? SignatureImageId { get; set; }

        public Guid? IdentityCardBackSideImageId { get; set; }

        public Guid? IdentityCardFrontSideImageId { get; set; }

        /// <summary>
        /// Changed only through Lock and UnLock, and false on a new record.
        /// </summary>
        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
