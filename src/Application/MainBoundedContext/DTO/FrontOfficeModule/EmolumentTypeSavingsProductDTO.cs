/*
 * Wraps a SavingsProductDTO as a nested member and has no id of its own.
 */
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class EmolumentTypeSavingsProductDTO : BindingModelBase
    {
        public SavingsProductDTO SavingsProduct { get; set; }
    }
}
