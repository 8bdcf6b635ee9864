/*
 * A flat customer account record whose property names use underscores and whose codes are bytes,
 * unlike the other account DTOs, and which does not derive from BindingModelBase.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CustomerAccountBulkCopyDTO
    {

        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public Guid BranchId { get; set; }

        public Guid? LoanCaseId { get; set; }

        /// <summary>
        /// A byte holds only 0 to 255, so a product code or status above 255 cannot be carried
        /// here, although the int fields on other account DTOs can hold one.
        /// </summary>
        public byte CustomerAccountType_ProductCode { get; set; }

        public Guid CustomerAccountType_TargetProductId { get; set; }

        public int CustomerAccountType_SequenceNumber { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
