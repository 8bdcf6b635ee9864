/*
 * Carries a debit type: its description, the id of the target product it points to, and the audit
 * fields.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class DebitTypeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public Guid CustomerAccountTypeTargetProductId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
