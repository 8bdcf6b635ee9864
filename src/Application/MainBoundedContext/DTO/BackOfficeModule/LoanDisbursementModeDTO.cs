/*
 * Settings for one disbursement mode: optional savings product and chart of account ids, category,
 * flags and created date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanDisbursementModeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid? SavingsProductId { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        /// <summary>
        /// [Required] makes DataAnnotations validation reject a null, empty or whitespace-only
        /// Description; it has effect only when a validator runs.
        /// </summary>
        [Required]
        public string Description { get; set; }

        public int DisbursementCategory { get; set; }

        public bool RecoverSundryArrearages { get; set; }

        public bool IsDefault { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
