/*
 * Holds a purchase order header with its supplier, branch, expected date, record and business
 * status codes and an optional authorization date.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class PurchaseOrderDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid SupplierId { get; set; }

        public string SupplierDescription { get; set; }

        public Guid BranchId { get; set; }

        public DateTime ExpectedDate { get; set; }

        public byte RecordStatus { get; set; }

        public byte Status { get; set; }

        public int ReferenceNumber { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// E.g. 1500 gives "001500". Numbers of six or more digits come back unchanged.
        /// </summary>
        public string PaddedReferenceNumber
        {
            get { return ReferenceNumber.ToString().PadLeft(6, '0'); }
        }
    }
}
