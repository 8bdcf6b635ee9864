/*
 * Carries an insurance company; a blank Description makes ValidateAll keep the message
 * "Description is required."
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsuranceCompanyDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        [Required(ErrorMessage = "Description is required.")]
        public string Description { get; set; }
    }
}
