/*
 * Holds one invoice line with its invoice reference, its item register entry and that entry's
 * category account id, code and name, and the received-goods line it matches. It also carries
 * quantity, unit cost and a stored total.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class InvoiceItemDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid InvoiceId { get; set; }

        public int InvoiceReferenceNumber { get; set; }

        public Guid ItemRegisterId { get; set; }

        public string ItemRegisterDescription { get; set; }

        /// <summary>
        /// The account id and code are nullable and the name is a reference type, so each of the
        /// three may be absent.
        /// </summary>
        public Guid? ItemRegisterInventoryCategoryChartOfAccountId { get; set; }

        public int? ItemRegisterInventoryCategoryChartOfAccountAccountCode { get; set; }

        public string ItemRegisterInventoryCategoryChartOfAccountAccountName { get; set; }

        public Guid GoodsReceivedNoteItemId { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitCost { get; set; }

        public decimal TotalCost { get; set; }

        public byte Status { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
