/*
 * Carries a bed in a room, with the room's description beside its id. It also holds the bed's own
 * description, lock and occupancy flags, and creation time.
 */
using System;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class BedDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid RoomId { get; set; }

        public string RoomDescription { get; set; }

        public string Description { get; set; }

        public bool IsLocked { get; set; }

        public bool IsOccupied { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
