/*
 * Turns a search text and a CustomerFilter value into one specification over temporary employees.
 * The filter chooses a name match, a mobile line match, or a broad match that also covers the
 * identity card and personal identification numbers.
 */
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.TemporaryEmployeeAgg
{
    public static class TemporaryEmployeeSpecifications
    {
        /// <summary>
        /// Matches the text in the name, the mobile line or both, as the filter (a CustomerFilter) says.
        /// </summary>
        public static Specification<TemporaryEmployee> TemporaryEmployeeFullText(string text, int temporaryEmployeeFilter)
        {
            // Blank or whitespace text matches everyone, whatever the filter.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<TemporaryEmployee>();

            text = text.Trim().ToLower();

            var nameSpec = new DirectSpecification<TemporaryEmployee>(x => x.Individual.FirstName.ToLower().Contains(text) || x.Individual.LastName.ToLower().Contains(text));
            // MobileLine is compared as stored, while the name fields are lowered. Digits compare
            // the same either way.
            var mobileLineSpec = new DirectSpecification<TemporaryEmployee>(x => x.Address.MobileLine.Contains(text));

            // Casting any int to the enum succeeds, so a filter value that no case names falls to
            // the default branch.
            switch ((CustomerFilter)temporaryEmployeeFilter)
            {
                case CustomerFilter.Name:
                    return nameSpec;
                case CustomerFilter.MobileLine:
                    return mobileLineSpec;
                default:
                    // Joins name, mobile line, identity card number and personal identification
                    // number with |. For example, "1234" finds a match in any one of them.
                    return nameSpec | mobileLineSpec | new DirectSpecification<TemporaryEmployee>(x => x.Individual.IdentityCardNumber.ToLower().Contains(text)
                        || x.PersonalIdentificationNumber.ToLower().Contains(text));
            }
        }
    }
}
