/*
 * Holds a standing order as a flat row. Its duration, schedule and charge parts use underscore
 * names, and frequency, charge type and trigger use byte fields, alongside the plain and fuzzy
 * amounts.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class StandingOrderBulkCopyDTO
    {
        public Guid Id { get; set; }

        public Guid BenefactorCustomerAccountId { get; set; }

        public Guid BeneficiaryCustomerAccountId { get; set; }

        /// <summary>
        /// CreditTypeId is a plain Guid here but nullable in StandingOrderDTO, so a missing credit
        /// type must be given some value, such as Guid.Empty, when copied here.
        /// </summary>
        public Guid CreditTypeId { get; set; }

        public DateTime Duration_StartDate { get; set; }

        public DateTime Duration_EndDate { get; set; }

        /// <summary>
        /// A byte holds 0 to 255, which is narrower than the int ScheduleFrequency. An unchecked
        /// cast from a larger int wraps around; for example, 256 becomes 0.
        /// </summary>
        public byte Schedule_Frequency { get; set; }

        public bool Schedule_RebaseDueDate { get; set; }

        public bool Schedule_UseStartDate { get; set; }

        public byte Charge_Type { get; set; }

        public decimal Charge_FixedAmount { get; set; }

        public decimal Charge_Percentage { get; set; }

        public byte Trigger { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public decimal PaymentPerPeriod { get; set; }

        public decimal FuzzyPaymentPerPeriod { get; set; }

        public decimal FuzzyPrincipal { get; set; }

        public decimal FuzzyInterest { get; set; }

        public bool IsLocked { get; set; }

        public string Remarks { get; set; }

        public bool Chargeable { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
