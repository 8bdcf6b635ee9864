using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsuranceTypeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only descriptions with this message.
        /// </summary>
        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
