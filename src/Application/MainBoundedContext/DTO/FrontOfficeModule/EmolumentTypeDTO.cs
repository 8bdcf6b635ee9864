/*
 * Carries an emolument type with its account, amount and autowire settings. AutowireMedium is an
 * int and Autowire a bool, stored with no check tying one to the other.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class EmolumentTypeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }

        public int TransactionOwnership { get; set; }

        public decimal Amount { get; set; }

        public int AutowireMedium { get; set; }

        public bool Autowire { get; set; }

        public bool IsActive { get; set; }

        public bool IsLocked { get; set; }
    }
}
