/*
 * Carries a point-of-sale terminal bound to a branch and a teller, with UniqueIdentifier and
 * MSISDN as free strings; BranchNumberingSeriesId is the only optional link.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class PointOfSaleTerminalDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public Guid? BranchNumberingSeriesId { get; set; }

        public Guid TellerId { get; set; }

        public string Description { get; set; }

        public string UniqueIdentifier { get; set; }

        public string MSISDN { get; set; }

        public bool IsLocked { get; set; }
    }
}
