/*
 * Input model for a population register lookup; Required rejects an identity number that is null,
 * empty or only whitespace.
 */
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class PopulationRegisterQueryBindingModel : BindingModelBase
    {
        [Required(ErrorMessage = "Identity number is required.")]
        public string IdentityNumber { get; set; }
    }
}
