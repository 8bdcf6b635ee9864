/*
 * Builds a filter for budget hierarchy items: blank text matches every item, otherwise only items
 * whose Description contains the text, ignoring case.
 */
namespace Application.MainBoundedContext.AccountsModule.Services
{
    #region Using

    using Domain.Seedwork.Specification;
    using Application.MainBoundedContext.DTO.AccountsModule;
    using Infrastructure.Crosscutting.Framework.Extensions;

    #endregion

    /// <summary>
    /// Specifications for <see cref="BudgetHierarchyDTO"/>
    /// </summary>
    public static class BudgetHierarchyDTOSpecifications
    {
        #region Specifications

        /// <summary>
        /// Default specification
        /// </summary>
        /// <returns>A valid specification.</returns>
        public static Specification<BudgetHierarchyDTO> DefaultSpec(string text)
        {
            // Starting from an always-true specification means blank text yields no filtering.
            Specification<BudgetHierarchyDTO> spec = new TrueSpecification<BudgetHierarchyDTO>();

            #region < Add specification filter expression >

            // Null, empty or whitespace-only text adds no condition.
            if (!string.IsNullOrWhiteSpace(text))
            {
                // Matching is ordinal and case-insensitive, so "road" matches a Description of
                // "Main Road Repairs".
                DirectSpecification<BudgetHierarchyDTO> textSpec =

                    new DirectSpecification<BudgetHierarchyDTO>(c => c.Description.Contains(text, System.StringComparison.OrdinalIgnoreCase));

                // The text condition is ANDed onto the accumulated specification.
                spec &= textSpec;
            }

            #endregion

            return spec;
        }
        #endregion
    }
}
