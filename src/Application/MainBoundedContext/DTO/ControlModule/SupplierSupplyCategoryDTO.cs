/*
 * Links a supplier to a supply category by id and nests the category as a SupplyCategoryDTO, which
 * ProjectedAs maps from a same-named source member.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class SupplierSupplyCategoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid SupplierId { get; set; }

        public Guid SupplyCategoryId { get; set; }

        public SupplyCategoryDTO SupplyCategory { get; set; }
    }
}
