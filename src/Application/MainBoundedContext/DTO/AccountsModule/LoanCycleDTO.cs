/*
 * Links a loan product to a range value and a multiplier factor, with creation details.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class LoanCycleDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanProductId { get; set; }

        /// <summary>
        /// Range is a single int, not a pair of limits.
        /// </summary>
        public int Range { get; set; }

        public decimal MultiplierFactor { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
