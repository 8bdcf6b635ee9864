/*
 * Filters payroll number types, either those flagged as default or by a case-insensitive search of
 * the description.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberTypeAgg
{
    public static class PayrollNumberTypeSpecifications
    {
        public static Specification<PayrollNumberType> DefaultPayrollNumberType()
        {
            // Matches several types if more than one has been set as default.
            return new DirectSpecification<PayrollNumberType>(c => c.IsDefault);
        }

        public static Specification<PayrollNumberType> PayrollNumberTypeFullText(string text)
        {
            // Null or blank text matches every type.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<PayrollNumberType>();

            text = text.Trim().ToLower();

            return new DirectSpecification<PayrollNumberType>(c => c.Description.ToLower().Contains(text));
        }
    }
}
