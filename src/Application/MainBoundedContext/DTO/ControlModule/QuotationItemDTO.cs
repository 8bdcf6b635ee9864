/*
 * Carries one quotation line. TotalCost is a stored value, not computed from Quantity and UnitCost
 * here, so it can differ from their product when set independently.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class QuotationItemDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid QuotationId { get; set; }

        public Guid ItemRegisterId { get; set; }

        public string ItemRegisterDescription { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitCost { get; set; }

        public decimal TotalCost { get; set; }

        public int DaysToDeliver { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
