/*
 * Wraps one CommissionDTO for a petty cash request and carries no id.
 */
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class PettyCashRequestCommissionDTO : BindingModelBase
    {
        public CommissionDTO Commission { get; set; }
    }
}
