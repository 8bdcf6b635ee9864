/*
 * Creates a room for a funeral home from the account id, description and type code, then assigns
 * it a new identity. The room starts unlocked.
 */
using System;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.RoomAgg
{
    public static class RoomFactory
    {
        public static Room CreateRoom(Guid funeralHomeId, Guid chartOfAccountId, string description, int type)
        {
            var room = new Room
            {
                FuneralHomeId = funeralHomeId,
                ChartOfAccountId = chartOfAccountId,
                Description = description,
                Type = type
            };

            room.GenerateNewIdentity();

            return room;
        }
    }
}
