/*
 * Pairs an employee's Guid with its customer's Guid and has no base class.
 */
using System;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class EmployeeSummaryDTO
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }
    }
}
