/*
 * Gathers a user's identity, employee branch and designation, role, dashboard code and menu codes
 * in one object. Unlike UserDTO, it holds no lock, session or third-party state and does not
 * extend BindingModelBase.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class UserMetadataDTO
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public Guid EmployeeId { get; set; }

        public string EmployeeCustomerFullName { get; set; }

        public Guid EmployeeBranchId { get; set; }

        public int EmployeeBranchCode { get; set; }

        public string EmployeeBranchDescription { get; set; }

        public Guid? EmployeeBranchNumberingSeriesId { get; set; }

        public Guid EmployeeDesignationId { get; set; }

        public string EmployeeDesignationDescription { get; set; }

        public Guid RoleId { get; set; }

        public string RoleDescription { get; set; }

        public int DashboardCode { get; set; }

        /// <summary>
        /// Null until assigned, so callers cannot count on an empty list; it holds one integer per
        /// menu code.
        /// </summary>
        public List<int> MenuCodes { get; set; }
    }
}
