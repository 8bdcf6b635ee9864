/*
 * Carries an employee record: the linked customer and full name, home branch, designation,
 * optional department, the branches the employee may work in, lock and two-factor flags, Edms
 * settings, member number and audit fields.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EmployeeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// AuthorizedBranches has no initializer, so it is null until assigned, and callers must
        /// check it before iterating.
        /// </summary>
        public List<Application.MainBoundedContext.DTO.AdministrationModule.BranchDTO> AuthorizedBranches { get; set; }

        public Guid CustomerId { get; set; }

        public string CustomerFullName { get; set; }

        public Guid BranchId { get; set; }

        public Guid DesignationId { get; set; }

        public string DesignationDescription { get; set; }

        /// <summary>
        /// DepartmentId is nullable, so an employee may have no department, while DesignationId is
        /// a plain Guid and defaults to Guid.Empty.
        /// </summary>
        public Guid? DepartmentId { get; set; }

        public bool IsLocked { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsLeaveScansUrl { get; set; }

        public string EdmsUrl { get; set; }

        public bool EnforceTextBased2FA { get; set; }

        public string FormattedMemberNumber { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public bool BranchCompanyEnforceLoanApplicationSanityChecks { get; set; }
    }
}
