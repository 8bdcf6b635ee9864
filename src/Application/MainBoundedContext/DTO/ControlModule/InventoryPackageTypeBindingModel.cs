/*
 * Carries a new or edited package type. [Required] rejects a null or blank Description, while
 * Remarks is optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class InventoryPackageTypeBindingModel : BindingModelBase
    {
        [Required]
        public string Description { get; set; }

        public string Remarks { get; set; }
    }
}
