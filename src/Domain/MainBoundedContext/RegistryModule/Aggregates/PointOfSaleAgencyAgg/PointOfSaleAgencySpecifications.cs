/*
 * Builds a search filter for point-of-sale agencies. Blank or whitespace-only text returns a
 * TrueSpecification with no text test. Any other text is matched, ignoring case, as a substring of
 * the description, commercial activity, personal identification number or address city.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyAgg
{
    public static class PointOfSaleAgencySpecifications
    {
        public static Specification<PointOfSaleAgency> FullText(string text, int pointOfSaleAgencyFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<PointOfSaleAgency>();

            // Trimming and lowering once means " Shop " matches "Main SHOP", because each field is
            // lowered too before Contains runs.
            text = text.Trim().ToLower();

            return new DirectSpecification<PointOfSaleAgency>(c => c.Description.ToLower().Contains(text)
                || c.CommercialActivity.ToLower().Contains(text)
                || c.PersonalIdentificationNumber.ToLower().Contains(text)
                || c.Address.City.ToLower().Contains(text));
        }
    }
}
