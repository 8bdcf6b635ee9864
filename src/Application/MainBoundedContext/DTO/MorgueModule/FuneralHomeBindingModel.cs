/*
 * Input for a funeral home. Validation requires a description and, when one is given, a
 * well-formed email address.
 */
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class FuneralHomeBindingModel : BindingModelBase
    {
        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        [EmailAddress(ErrorMessage = "Email address is not valid.")]
        public string AddressEmail { get; set; }
    }
}
