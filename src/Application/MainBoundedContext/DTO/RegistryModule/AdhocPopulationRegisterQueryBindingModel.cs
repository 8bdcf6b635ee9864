/*
 * Input for a population register lookup. Required rejects a null, empty or whitespace-only
 * identity number.
 */
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class AdhocPopulationRegisterQueryBindingModel : BindingModelBase
    {
        [Required(ErrorMessage = "Identity number is required.")]
        public string IdentityNumber { get; set; }
    }
}
