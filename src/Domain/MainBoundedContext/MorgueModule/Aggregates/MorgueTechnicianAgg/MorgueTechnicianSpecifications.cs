/*
 * Matches technicians whose first name or other names contain the search text, ignoring case and
 * surrounding spaces. Blank text matches every technician.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueTechnicianAgg
{
    public static class MorgueTechnicianSpecifications
    {
        public static Specification<MorgueTechnician> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<MorgueTechnician>();

            text = text.Trim().ToLower();

            return new DirectSpecification<MorgueTechnician>(t => t.FirstName.ToLower().Contains(text) || t.OtherNames.ToLower().Contains(text));
        }
    }
}
