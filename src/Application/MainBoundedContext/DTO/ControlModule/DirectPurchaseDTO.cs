/*
 * Holds a direct purchase header and validates it. [Required] rejects a null or blank Remarks, and
 * Validate rejects an unset BranchId. PaddedReferenceNumber is a six-character display form of
 * ReferenceNumber.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class DirectPurchaseDTO : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        /// <summary>
        /// By default, [Required] treats empty and whitespace-only strings as missing.
        /// </summary>
        [Required]
        public string Remarks { get; set; }

        public byte RecordStatus { get; set; }

        public int ReferenceNumber { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// PadLeft only adds zeros up to six characters. E.g. 87 gives "000087", and longer numbers
        /// are returned unchanged.
        /// </summary>
        public string PaddedReferenceNumber
        {
            get { return ReferenceNumber.ToString().PadLeft(6, '0'); }
        }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (BranchId == Guid.Empty)
                yield return new ValidationResult("BranchId is required.", new[] { "BranchId" });
        }
    }
}
