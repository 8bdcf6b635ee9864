/*
 * Holds the same five fields as MicroCreditGroupDTO: id, formatted member number, origin
 * identifier, EdmsUrl and the EdmsEnabled flag.
 */
using System;

namespace Application.MainBoundedContext.DTO.MicroCreditModule
{
    public class MicroCreditGroupSummaryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string FormattedCustomerMemberNumber { get; set; }

        public string CustomerOriginIdentifier { get; set; }

        public string EdmsUrl { get; set; }

        public bool EdmsEnabled { get; set; }
    }
}
