/*
 * Takes a training facilitator's id, a required description and an optional e-mail address from a
 * form.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    public class TrainingFacilitatorBindingModel : BindingModelBase
    {
        public Guid Id { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }

        /// <summary>
        /// EmailAddressAttribute lets a null value pass, so leaving the e-mail unset is valid,
        /// while a malformed address fails.
        /// </summary>
        [EmailAddress(ErrorMessage = "Email address is not valid.")]
        public string AddressEmail { get; set; }
    }
}
