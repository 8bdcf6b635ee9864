/*
 * Carries a refund type, and ValidateAll rejects a blank Description. The same ownership and
 * arrears values appear flattened on RefundNotificationDTO and RefundBatchEntryDTO under
 * RefundType-prefixed names.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class RefundTypeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int Code { get; set; }

        [Required]
        public string Description { get; set; }

        public int TransactionOwnership { get; set; }

        public bool RecoverSundryArrearages { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
