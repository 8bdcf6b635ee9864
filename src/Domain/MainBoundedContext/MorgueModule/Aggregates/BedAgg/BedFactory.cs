/*
 * Creates an unlocked, vacant bed in the given room and gives it a new identity.
 */
using System;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.BedAgg
{
    public static class BedFactory
    {
        public static Bed CreateBed(Guid roomId, string description)
        {
            var bed = new Bed { RoomId = roomId, Description = description };

            bed.GenerateNewIdentity();

            return bed;
        }
    }
}
