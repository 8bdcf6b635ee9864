/*
 * Insurance product entity linked to an insurance type and a chart-of-accounts entry, with a lock
 * flag that only Lock and UnLock can change.
 */
using System;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceTypeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceProductAgg
{
    public class InsuranceProduct : Entity
    {
        public Guid InsuranceTypeId { get; set; }

        public virtual InsuranceType InsuranceType { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }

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
