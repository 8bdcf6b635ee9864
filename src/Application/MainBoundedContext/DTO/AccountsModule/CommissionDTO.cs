/*
 * Defines a commission rule by charge type, percentage, fixed amount, maximum charge and rounding
 * type; the class holds these values and calculates nothing itself.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CommissionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public string Description { get; set; }

        public int ChargeType { get; set; }

        public decimal ChargePercentage { get; set; }

        public decimal ChargeFixedAmount { get; set; }

        /// <summary>
        /// A non-nullable decimal, so an unset maximum reads as 0.
        /// </summary>
        public decimal MaximumCharge { get; set; }

        public int RoundingType { get; set; }

        public bool IsLocked { get; set; }
    }
}
