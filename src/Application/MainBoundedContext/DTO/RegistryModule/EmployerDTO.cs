/*
 * Carries one employer as a tree node, with a flattened address and loan and guarantee settings.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class EmployerDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressInternet { get; set; }

        public string AddressLandLine { get; set; }

        public string AddressMobileLine { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressStreet { get; set; }

        /// <summary>
        /// Ancestors is a list of strings kept beside Parent and ParentId; nothing in this class
        /// fills it.
        /// </summary>
        public List<string> Ancestors { get; set; }

        /// <summary>
        /// Children and Ancestors are null until assigned, not empty lists.
        /// </summary>
        public List<EmployerDTO> Children { get; set; }

        public string CompanyCode { get; set; }

        public int Depth { get; set; }

        public string Description { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsUrl { get; set; }

        /// <summary>
        /// Bool flags here default to false, and int settings such as MaximumGuarantees default to
        /// 0.
        /// </summary>
        public bool EnforceLoanClassificationDate { get; set; }

        public bool EnforceMaximumGuarantees { get; set; }

        public bool IsLocked { get; set; }

        /// <summary>
        /// The date is non-nullable, so it reads DateTime.MinValue unless set, even when
        /// EnforceLoanClassificationDate is false.
        /// </summary>
        public DateTime LoanClassificationDate { get; set; }

        public int LoanInterestArrearsGracePeriod { get; set; }

        public int MaximumGuarantees { get; set; }

        public EmployerDTO Parent { get; set; }

        public Guid? ParentId { get; set; }

        public bool ThrottleInternalLoaning { get; set; }

        public bool ThrottleScoring { get; set; }

        /// <summary>
        /// Type and Depth are plain ints, and no range is enforced on them here.
        /// </summary>
        public int Type { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
