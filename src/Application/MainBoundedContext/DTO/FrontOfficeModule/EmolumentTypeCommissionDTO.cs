/*
 * Wraps one CommissionDTO for an emolument type and has no id of its own.
 */
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class EmolumentTypeCommissionDTO : BindingModelBase
    {
        public CommissionDTO Commission { get; set; }
    }
}
