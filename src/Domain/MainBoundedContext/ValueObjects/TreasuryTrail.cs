/*
 * An immutable record of one cash movement: an integer Type plus the Guid and description of both
 * the source and the destination.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    /// <summary>
    /// Where cash moves from and to in a treasury transaction.
    /// </summary>
    public class TreasuryTrail : ValueObject<TreasuryTrail>
    {
        public int Type { get; private set; }

        /// <summary>
        /// Descriptions are stored beside the ids as given and are not looked up from them, so they
        /// may disagree with the ids.
        /// </summary>
        public Guid SourceId { get; private set; }

        public string SourceDescription { get; private set; }

        public Guid DestinationId { get; private set; }

        public string DestinationDescription { get; private set; }

        protected TreasuryTrail()
        {
        }

        public TreasuryTrail(int type, Guid sourceId, string sourceDescription, Guid destinationId, string destinationDescription)
        {
            Type = type;
            SourceId = sourceId;
            SourceDescription = sourceDescription;
            DestinationId = destinationId;
            DestinationDescription = destinationDescription;
        }
    }
}
