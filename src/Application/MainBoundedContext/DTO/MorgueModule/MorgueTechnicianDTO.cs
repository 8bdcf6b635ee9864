/*
 * Carries a morgue technician: salutation as an integer code, first name and other names, a lock
 * flag and creation time.
 */
using System;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorgueTechnicianDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int Salutation { get; set; }

        public string FirstName { get; set; }

        public string OtherNames { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
