/*
 * Records one movement of an asset as a flat entity: the asset id with its Asset navigation,
 * optional source and destination departments and locations, sender and recipient text, remarks
 * and a one-byte type code.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetMovementHistoryAgg
{
    public class AssetMovementHistory : Entity
    {
        public Guid AssetId { get; set; }

        public Guid? SourceDepartmentId { get; set; }

        public Guid? DestinationDepartmentId { get; set; }

        public Guid? SourceLocationId { get; set; }

        public Guid? DestinationLocationId { get; set; }

        public string Sender { get; set; }

        public string Recipient { get; set; }

        public string Remarks { get; set; }

        public byte Type { get; set; }

        public virtual Asset Asset { get; set; }
    }
}
