/*
 * Describes one tax by its rate and a rounding type held as an int.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class RevenueTaxDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// TaxRate is a double, so applying it to decimal amounts needs an explicit conversion.
        /// </summary>
        public double TaxRate { get; set; }

        public int RoundingType { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
