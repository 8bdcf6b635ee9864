/*
 * Holds only a loan request's id and its status as an int.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanRequestDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int Status { get; set; }
    }
}
