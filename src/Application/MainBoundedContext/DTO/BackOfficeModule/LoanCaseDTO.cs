using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanCaseDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string DocumentReferenceNumber { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsUrl { get; set; }

        public string FormattedCustomerMemberNumber { get; set; }

        public string LoanProductBillReferenceNumber { get; set; }

        public string LoanProductDocumentReferenceNumber { get; set; }

        public string OriginIdentifier { get; set; }

        public string PaddedBranchCode { get; set; }

        public string PaddedSerialNumber { get; set; }

        public int Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
