/*
 * Pay slip entity tied to a customer by CustomerId. It holds gross and net pay as decimals and the
 * SalaryPeriodStatus of its period.
 */
using System;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PaySlipAgg
{
    public class PaySlip : Entity
    {
        public Guid CustomerId { get; set; }

        public decimal GrossPay { get; set; }

        public decimal NetPay { get; set; }

        public SalaryPeriodStatus SalaryPeriodStatus { get; set; }
    }
}
