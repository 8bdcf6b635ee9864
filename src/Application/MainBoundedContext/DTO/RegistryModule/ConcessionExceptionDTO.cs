/*
 * Carries a stored concession exception: its credit type, its description and the audit fields of
 * who created it and when.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class ConcessionExceptionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CreditTypeId { get; set; }

        public string Description { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
