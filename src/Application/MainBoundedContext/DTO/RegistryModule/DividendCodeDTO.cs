/*
 * Carries a dividend code with its code string, description, a lock flag that defaults to false,
 * and audit fields.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class DividendCodeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
