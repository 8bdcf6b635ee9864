/*
 * Builds a case-insensitive filter that keeps employment sectors whose description contains the
 * search text.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EmploymentSectorAgg
{
    public static class EmploymentSectorSpecifications
    {
        public static Specification<EmploymentSector> EmploymentSectorFullText(string text)
        {
            // Null, empty or whitespace text returns a match-all spec, so an empty search lists
            // every sector.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<EmploymentSector>();

            text = text.Trim().ToLower();

            return new DirectSpecification<EmploymentSector>(c => c.Description.ToLower().Contains(text));
        }
    }
}
