/*
 * Filters beds by room, by text in the bed or room description, and by availability; the larger
 * filters are composed from the smaller ones with &.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.BedAgg
{
    public static class BedSpecifications
    {
        public static Specification<Bed> DefaultSpec()
        {
            return new TrueSpecification<Bed>();
        }

        public static Specification<Bed> WithRoomId(Guid roomId)
        {
            return new DirectSpecification<Bed>(b => b.RoomId == roomId);
        }

        public static Specification<Bed> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // Reaches through the Room navigation property, so text matching a room's description
            // selects every bed in that room.
            return new DirectSpecification<Bed>(b => b.Description.ToLower().Contains(text) || b.Room.Description.ToLower().Contains(text));
        }

        public static Specification<Bed> FullText(Guid roomId, string text)
        {
            // For blank text FullText gives the true specification, so this reduces to the room
            // filter.
            return WithRoomId(roomId) & FullText(text);
        }

        /// <summary>
        /// The beds of a room that can take a patient: neither locked nor occupied.
        /// </summary>
        public static Specification<Bed> ValidBed(Guid roomId, string text)
        {
            // Both flags must be false; a vacant but locked bed is excluded, as is an unlocked but
            // occupied one.
            return FullText(roomId, text) & new DirectSpecification<Bed>(b => !b.IsLocked && !b.IsOccupied);
        }
    }
}
