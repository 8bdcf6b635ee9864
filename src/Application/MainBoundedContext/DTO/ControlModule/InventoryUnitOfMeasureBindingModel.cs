/*
 * Carries a unit of measure to save and requires a non-blank description.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class InventoryUnitOfMeasureBindingModel : BindingModelBase
    {
        [Required]
        public string Description { get; set; }

        /// <summary>
        /// Contains must be at least 0.0001, so zero and negatives fail.
        /// </summary>
        [Range(typeof(decimal), "0.0001", "79228162514264337593543950335")]
        public decimal Contains { get; set; }
    }
}
