/*
 * Input for a morgue technician. Required rejects null, empty and whitespace-only values for both
 * the first name and the other names.
 */
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorgueTechnicianBindingModel : BindingModelBase
    {
        [Required(ErrorMessage = "First name is required.")]
        public string FirstName { get; set; }

        [Required(ErrorMessage = "Other names are required.")]
        public string OtherNames { get; set; }
    }
}
