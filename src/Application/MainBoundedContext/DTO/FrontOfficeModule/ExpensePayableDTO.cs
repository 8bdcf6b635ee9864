/*
 * Carries an expense payable's type and document reference with the EdmsUrl and EdmsEnabled
 * fields, with no checks between them.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class ExpensePayableDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int Type { get; set; }

        public string DocumentReferenceNumber { get; set; }

        public string EdmsUrl { get; set; }

        public bool EdmsEnabled { get; set; }
    }
}
