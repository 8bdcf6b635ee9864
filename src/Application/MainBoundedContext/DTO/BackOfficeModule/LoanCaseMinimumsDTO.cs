/*
 * Small bag of guarantor limits, grace period and two prorated-interest switches, with no id and
 * no logic; all members default to 0 or false.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanCaseMinimumsDTO : BindingModelBase
    {
        public int MinimumGuarantors { get; set; }

        public int MaximumGuarantees { get; set; }

        public int GracePeriod { get; set; }

        public bool CapitalizeProratedInterest { get; set; }

        public bool RecoverProratedInterestUpfront { get; set; }
    }
}
