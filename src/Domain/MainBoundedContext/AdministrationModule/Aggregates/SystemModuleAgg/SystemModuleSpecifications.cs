/*
 * Query predicates over SystemModule, each returned as a combinable Specification: by exact code,
 * by unlocked state, and by description text.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemModuleAgg
{
    public static class SystemModuleSpecifications
    {
        public static Specification<SystemModule> Code(int code)
        {
            return new DirectSpecification<SystemModule>(m => m.Code == code);
        }

        public static Specification<SystemModule> IsActive()
        {
            return new DirectSpecification<SystemModule>(m => !m.IsLocked);
        }

        public static Specification<SystemModule> FullText(string text)
        {
            // Blank or null text matches every module rather than none.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<SystemModule>();

            // The term is trimmed and lowered once, and the stored description is lowered too, so
            // the match ignores case: "  Back " becomes "back" and matches "Back Office".
            text = text.Trim().ToLower();

            return new DirectSpecification<SystemModule>(m => m.Description.ToLower().Contains(text));
        }
    }
}
