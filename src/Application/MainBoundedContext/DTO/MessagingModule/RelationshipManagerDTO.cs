/*
 * Carries a relationship manager record. It has three optional ids (reference, employee and
 * supplier), a type held as an integer code, remarks, a lock flag and creation details.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class RelationshipManagerDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid? ReferenceId { get; set; }

        public Guid? EmployeeId { get; set; }

        public Guid? SupplierId { get; set; }

        public int Type { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
