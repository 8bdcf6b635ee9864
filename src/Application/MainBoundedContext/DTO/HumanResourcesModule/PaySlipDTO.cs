/*
 * Carries a customer's pay slip: gross and net pay as decimals, the salary period's status as a
 * SalaryPeriodStatus value, and creation date.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class PaySlipDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public decimal GrossPay { get; set; }

        public decimal NetPay { get; set; }

        public SalaryPeriodStatus SalaryPeriodStatus { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
