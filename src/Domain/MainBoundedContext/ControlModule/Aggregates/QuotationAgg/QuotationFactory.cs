/*
 * Creates a Quotation with a fresh identity from eleven arguments, stored as given. ExpiryDate is
 * not derived from quotationDate and period, so callers pass both; ReferenceNumber stays 0 and
 * IsLocked false, so a new quotation passes the validity filter until it expires or is locked.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.QuotationAgg
{
    public static class QuotationFactory
    {
        public static Quotation CreateQuotation(Guid branchId, Guid supplierId, DateTime quotationDate, int period, DateTime expiryDate, string documentNumber, string fileName, string fileTitle, string fileDescription, string fileMIMEType, string remarks)
        {
            var quotation = new Quotation();

            quotation.GenerateNewIdentity();

            quotation.BranchId = branchId;

            quotation.SupplierId = supplierId;

            quotation.QuotationDate = quotationDate;

            quotation.Period = period;

            quotation.ExpiryDate = expiryDate;

            quotation.DocumentNumber = documentNumber;

            quotation.FileName = fileName;

            quotation.FileTitle = fileTitle;

            quotation.FileDescription = fileDescription;

            quotation.FileMIMEType = fileMIMEType;

            quotation.Remarks = remarks;

            return quotation;
        }
    }
}
