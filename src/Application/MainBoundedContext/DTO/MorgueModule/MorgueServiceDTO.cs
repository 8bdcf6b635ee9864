using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorgueServiceDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        public bool IsLocked { get; set; }

        /// <summary>
        /// How many times the service is charged to a patient (days in cold storage, for example).
        /// </summary>
        public decimal Multiplier { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
