/*
 * Holds a stored package type with its id, description, remarks and creation date.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class InventoryPackageTypeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public string Remarks { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
