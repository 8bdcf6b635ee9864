/*
 * Holds one movement of an asset between departments and locations, with sender, recipient,
 * remarks and a byte Type code. The source and destination department and location ids are all
 * nullable, so a record can carry any subset of them, including none.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class AssetMovementHistoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid AssetId { get; set; }

        public string AssetTagNumber { get; set; }

        public Guid? SourceDepartmentId { get; set; }

        public Guid? DestinationDepartmentId { get; set; }

        public Guid? SourceLocationId { get; set; }

        public Guid? DestinationLocationId { get; set; }

        public string Sender { get; set; }

        public string Recipient { get; set; }

        public string Remarks { get; set; }

        public byte Type { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
