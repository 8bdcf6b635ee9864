/*
 * Insurance company entity that holds only a free-text description.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceCompanyAgg
{
    public class InsuranceCompany : Entity
    {
        public string Description { get; set; }
    }
}
