/*
 * Carries a referee record that links a customer id to a witness id, with remarks and who created
 * it and when.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class RefereeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public Guid WitnessId { get; set; }

        public string Remarks { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
