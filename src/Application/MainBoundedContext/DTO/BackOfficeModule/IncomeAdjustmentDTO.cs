/*
 * Plain income adjustment record: description, int-coded Type and lock flag, with no behaviour.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class IncomeAdjustmentDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public bool IsLocked { get; set; }
    }
}
