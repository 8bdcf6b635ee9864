/*
 * Creates an Invoice with a fresh identity from thirteen arguments, each copied as given onto the
 * same-named property with no range or date-order checks. ReferenceNumber stays 0 and
 * AuthorizedDate stays null, so other code must set them.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InvoiceAgg
{
    public static class InvoiceFactory
    {
        public static Invoice CreateInvoice(Guid supplierId, decimal totalValue, Guid branchId, string invoiceNumber, DateTime invoiceDate, DateTime dueDate, byte recordStatus, byte status, string fileName, string fileTitle, string fileDescription, string fileMIMEType, string remarks)
        {
            var invoice = new Invoice();

            invoice.GenerateNewIdentity();

            invoice.SupplierId = supplierId;

            invoice.TotalValue = totalValue;

            invoice.BranchId = branchId;

            invoice.InvoiceNumber = invoiceNumber;

            invoice.InvoiceDate = invoiceDate;

            invoice.DueDate = dueDate;

            // RecordStatus and Status are taken as bytes here, while the search specifications
            // compare RecordStatus against an int.
            invoice.RecordStatus = recordStatus;

            invoice.Status = status;

            invoice.FileName = fileName;

            invoice.FileTitle = fileTitle;

            invoice.FileDescription = fileDescription;

            invoice.FileMIMEType = fileMIMEType;

            invoice.Remarks = remarks;

            return invoice;
        }
    }
}
