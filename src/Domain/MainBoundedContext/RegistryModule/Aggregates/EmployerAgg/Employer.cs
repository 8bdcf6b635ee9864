/*
 * An employer that can sit under a parent employer through ParentId and Parent, with Children
 * listing the employers beneath it. It carries loan classification, grace period and guarantee
 * limits, plus switches for enforcing them and for throttling scoring and internal loaning.
 * IsLocked has a private setter, so only Lock and UnLock change it.
 */
using System;
using System.Collections.Generic;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EmployerAgg
{
    public class Employer : Entity
    {
        public Guid? ParentId { get; set; }

        public virtual Employer Parent { get; set; }

        public string Description { get; set; }

        public Address Address { get; set; }

        public string CompanyCode { get; set; }

        public int Type { get; set; }

        /// <summary>
        /// Not nullable, so an employer created without a value holds DateTime.MinValue here rather
        /// than null.
        /// </summary>
        public DateTime LoanClassificationDate { get; set; }

        public int LoanInterestArrearsGracePeriod { get; set; }

        public int MaximumGuarantees { get; set; }

        public bool ThrottleScoring { get; set; }

        public bool EnforceLoanClassificationDate { get; set; }

        public bool EnforceMaximumGuarantees { get; set; }

        public bool ThrottleInternalLoaning { get; set; }

        public bool IsLocked { get; private set; }

        public virtual HashSet<Employer> Children { get; set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
