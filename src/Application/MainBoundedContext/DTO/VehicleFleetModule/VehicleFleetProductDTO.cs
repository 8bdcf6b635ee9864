/*
 * Carries a vehicle fleet product with optional links to a savings product and an investment
 * product. It also holds a type code, a required description, a minimum contribution, a priority,
 * and statutory and lock flags.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.VehicleFleetModule
{
    public class VehicleFleetProductDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid? SavingsProductId { get; set; }

        public Guid? InvestmentProductId { get; set; }

        public int ProductType { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        /// <summary>
        /// The range is given in doubles and checked against the decimal value, so 0 and any
        /// positive amount pass while -0.01 fails with this message.
        /// </summary>
        [Range(0, double.MaxValue, ErrorMessage = "Minimum contribution cannot be negative.")]
        public decimal MinimumContribution { get; set; }

        public int Priority { get; set; }

        public bool IsStatutory { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
