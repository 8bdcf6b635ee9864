/*
 * Carries one member of a micro-credit group. It holds the formatted member number, origin
 * identifier, EdmsUrl and EdmsEnabled, the member's loan cycle as an integer, and who created the
 * record and when.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.MicroCreditModule
{
    public class MicroCreditGroupMemberDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string CustomerOriginIdentifier { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsUrl { get; set; }

        public string FormattedCustomerMemberNumber { get; set; }

        public int LoanCycle { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
