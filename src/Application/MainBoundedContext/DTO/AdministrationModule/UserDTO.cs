/*
 * Read-side view of a user account. It flattens the linked employee's name, branch and
 * designation, and the role's description, beside their ids, along with session, two-factor,
 * dashboard and third-party notification state.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class UserDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmployeeId { get; set; }

        public string EmployeeCustomerFullName { get; set; }

        public Guid EmployeeBranchId { get; set; }

        public int EmployeeBranchCode { get; set; }

        public string EmployeeBranchDescription { get; set; }

        /// <summary>
        /// Nullable, so the employee's branch may have no numbering series.
        /// </summary>
        public Guid? EmployeeBranchNumberingSeriesId { get; set; }

        public Guid EmployeeDesignationId { get; set; }

        public string EmployeeDesignationDescription { get; set; }

        public Guid RoleId { get; set; }

        public string RoleDescription { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Separate from IsLocked; the two flags are stored independently.
        /// </summary>
        public bool SessionLocked { get; set; }

        public bool TwoFactorActivated { get; set; }

        public int DashboardCode { get; set; }

        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyNotifiedResponse { get; set; }

        public string ThirdPartyReference { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
