/*
 * Carries a charge with a description, a deduction category code and its commissions.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class DynamicChargeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public int DeductionCategory { get; set; }

        /// <summary>
        /// The list starts as null, not empty, until something assigns it.
        /// </summary>
        public List<CommissionDTO> Commissions { get; set; }
    }
}
