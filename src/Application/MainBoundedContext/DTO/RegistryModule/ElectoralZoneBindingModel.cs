/*
 * Validates electoral zone input by attribute only.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class ElectoralZoneBindingModel : BindingModelBase
    {
        /// <summary>
        /// [Required] rejects a null ParentId, but a non-null Guid.Empty passes.
        /// </summary>
        [Required(ErrorMessage = "Parent is required.")]
        public Guid? ParentId { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }
    }
}
