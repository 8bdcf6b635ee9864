/*
 * Holds one node of an inventory category tree: ParentId and Parent point up, Children points
 * down, and Depth records the level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class InventoryCategoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid? ParentId { get; set; }

        public InventoryCategoryDTO Parent { get; set; }

        /// <summary>
        /// Not initialised, so Children is null until something assigns a list; check before
        /// iterating.
        /// </summary>
        public List<InventoryCategoryDTO> Children { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public Guid? ExpenseChartOfAccountId { get; set; }

        [Required]
        public string Description { get; set; }

        public int Type { get; set; }

        public int Depth { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
