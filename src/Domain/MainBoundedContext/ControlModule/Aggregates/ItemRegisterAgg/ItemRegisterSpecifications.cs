/*
 * Supplies ItemRegister specifications: an exact Code lookup, and a search that always filters on
 * ItemType and, given text, also on Code, Description or Remarks.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg
{
    public static class ItemRegisterSpecifications
    {
        public static Specification<ItemRegister> DefaultSpec()
        {
            return new TrueSpecification<ItemRegister>();
        }

        public static Specification<ItemRegister> ItemRegisterWithCode(string code)
        {
            // Exact equality, unlike the partial Contains matching in the search, so "AB" does not
            // find code "AB1".
            return new DirectSpecification<ItemRegister>(c => c.Code == code);
        }

        public static Specification<ItemRegister> ItemRegisterFullText(int itemType, string text)
        {
            Specification<ItemRegister> specification = new DirectSpecification<ItemRegister>(c => c.ItemType == itemType);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<ItemRegister>(c => c.Code.Contains(text) || c.Description.Contains(text) || c.Remarks.Contains(text));

            return specification;
        }
    }
}
