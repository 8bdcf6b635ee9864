/*
 * Holds a remark text with a lock flag and creation date; the Required attribute rejects a null,
 * empty or blank description.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class DataAttachmentRemarkDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        [Required]
        public string Description { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
