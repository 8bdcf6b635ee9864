/*
 * Wraps one CommissionDTO, which ProjectedAs maps through a nested map for the Commission member.
 */
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class BankersChequeCommissionDTO : BindingModelBase
    {
        public CommissionDTO Commission { get; set; }
    }
}
