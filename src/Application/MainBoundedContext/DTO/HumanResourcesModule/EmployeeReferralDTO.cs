/*
 * Links an employee to a customer by Guid, with the customer's full name and remarks.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EmployeeReferralDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmployeeId { get; set; }

        public Guid CustomerId { get; set; }

        public string CustomerFullName { get; set; }

        public string Remarks { get; set; }
    }
}
