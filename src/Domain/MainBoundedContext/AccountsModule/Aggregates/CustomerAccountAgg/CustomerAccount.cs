/*
 * Core part of the partial CustomerAccount entity. It links a customer and a branch, and
 * optionally a loan case. The account is identified by a product code, a target product id and
 * code, and a sequence number. Three references, remarks, two integer status codes and a lock flag
 * complete it. CustomerAccountFactory fills the id and product fields, and
 * CustomerAccountSpecifications queries by them.
 */
using System;
using Domain.Seedwork;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg
{
    public partial class CustomerAccount : Entity
    {
        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public Guid BranchId { get; set; }

        public virtual Branch Branch { get; set; }

        /// <summary>
        /// Null when the account has no loan case.
        /// </summary>
        public Guid? LoanCaseId { get; set; }

        public int CustomerAccountTypeProductCode { get; set; }

        public Guid CustomerAccountTypeTargetProductId { get; set; }

        public int CustomerAccountTypeTargetProductCode { get; set; }

        public int CustomerAccountTypeSequenceNumber { get; set; }

        public string Reference1 { get; set; }

        public string Reference2 { get; set; }

        public string Reference3 { get; set; }

        public string Remarks { get; set; }

        public int Status { get; set; }

        public int RecordStatus { get; set; }

        public bool IsLocked { get; set; }
    }
}
