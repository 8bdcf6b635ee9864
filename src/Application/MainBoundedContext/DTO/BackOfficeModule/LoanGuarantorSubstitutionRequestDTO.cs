/*
 * Guarantor substitution request for a customer at a branch, with [Required] Remarks and an int
 * Status shown as text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanGuarantorSubstitutionRequestDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public Guid CustomerId { get; set; }

        [Required]
        public string Remarks { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// Computed on each read by casting Status to LoanGuarantorSubstitutionRequestStatus and
        /// passing it to EnumHelper.GetDescription; no setter.
        /// </summary>
        public string StatusDescription
        {
            get { return EnumHelper.GetDescription((LoanGuarantorSubstitutionRequestStatus)Status); }
        }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
