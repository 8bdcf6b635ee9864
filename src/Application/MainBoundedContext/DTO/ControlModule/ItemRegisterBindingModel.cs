/*
 * Carries an item register entry to save, with its item type, four related ids, code, description
 * and estimated unit cost.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class ItemRegisterBindingModel : BindingModelBase
    {
        public ItemTypeEnum ItemType { get; set; }

        /// <summary>
        /// [Required] on a nullable Guid fails only when the value is null; Guid.Empty still
        /// passes. All four ids follow this rule.
        /// </summary>
        [Required]
        public Guid? AssetTypeId { get; set; }

        [Required]
        public Guid? InventoryCategoryId { get; set; }

        [Required]
        public Guid? InventoryPackageTypeId { get; set; }

        [Required]
        public Guid? InventoryUnitOfMeasureId { get; set; }

        [Required]
        public string Code { get; set; }

        [Required]
        public string Description { get; set; }

        /// <summary>
        /// Zero passes; only negatives fail.
        /// </summary>
        [Range(typeof(decimal), "0", "79228162514264337593543950335")]
        public decimal EstimatedUnitCost { get; set; }
    }
}
