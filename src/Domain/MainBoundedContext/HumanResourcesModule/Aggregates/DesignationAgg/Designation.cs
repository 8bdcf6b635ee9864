/*
 * Designation entity whose only own property is a description.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.DesignationAgg
{
    public class Designation : Entity
    {
        public string Description { get; set; }
    }
}
