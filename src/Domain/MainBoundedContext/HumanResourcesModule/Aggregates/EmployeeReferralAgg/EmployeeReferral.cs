using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeReferralAgg
{
    /// <summary>
    /// A customer whom the employee referred to the society.
    /// </summary>
    public class EmployeeReferral : Entity
    {
        public Guid EmployeeId { get; set; }

        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public string Remarks { get; set; }
    }
}
