/*
 * Carries one disbursement factor of an employer: a day range given by lower and upper limits, a
 * grace period, a standing order trigger and two prorated interest flags.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class EmployerDisbursementFactorDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid EmployerId { get; set; }

        /// <summary>
        /// The two limits are independent ints; no ordering between them is enforced here.
        /// </summary>
        public int DisbursementDayLowerLimit { get; set; }

        public int DisbursementDayUpperLimit { get; set; }

        public int GracePeriod { get; set; }

        public int StandingOrderTrigger { get; set; }

        public bool CapitalizeProratedInterest { get; set; }

        public bool RecoverProratedInterestUpfront { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
