/*
 * Holds a supplier invoice: its amounts and dates, a byte RecordStatus and Status, the metadata of
 * an attached file, remarks, a ReferenceNumber and an optional AuthorizedDate. Supplier and Branch
 * are navigations paired with SupplierId and BranchId, and the search specifications reach
 * Supplier.Description through the first.
 */
using System;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplierAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InvoiceAgg
{
    public class Invoice : Entity
    {
        public Guid SupplierId { get; set; }

        public decimal TotalValue { get; set; }

        public Guid BranchId { get; set; }

        public string InvoiceNumber { get; set; }

        public DateTime InvoiceDate { get; set; }

        public DateTime DueDate { get; set; }

        public byte RecordStatus { get; set; }

        public byte Status { get; set; }

        public string FileName { get; set; }

        public string FileTitle { get; set; }

        public string FileDescription { get; set; }

        public string FileMIMEType { get; set; }

        public string Remarks { get; set; }

        public int ReferenceNumber { get; set; }

        /// <summary>
        /// Null until something sets it; the factory never assigns it.
        /// </summary>
        public DateTime? AuthorizedDate { get; set; }

        public virtual Supplier Supplier { get; set; }

        public virtual Branch Branch { get; set; }
    }
}
