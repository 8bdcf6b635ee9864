/*
 * Query filters for employers: DefaultSpec matches every employer, and ParentEmployers keeps only
 * top-level employers, whose ParentId is null.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EmployerAgg
{
    public static class EmployerSpecifications
    {
        public static Specification<Employer> DefaultSpec()
        {
            return new TrueSpecification<Employer>();
        }

        public static Specification<Employer> ParentEmployers()
        {
            return new DirectSpecification<Employer>(c => c.ParentId == null);
        }
    }
}
