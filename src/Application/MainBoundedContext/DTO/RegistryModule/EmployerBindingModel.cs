/*
 * Validates employer input; [Required] on the string rejects null, empty and whitespace-only
 * descriptions.
 */
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class EmployerBindingModel : BindingModelBase
    {
        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }
    }
}
