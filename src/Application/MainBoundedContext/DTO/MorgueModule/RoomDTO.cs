/*
 * Carries a room of a funeral home, with the home's description beside its id. It also holds its
 * chart of account, description, type as an integer code, lock flag and creation time.
 */
using System;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class RoomDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid FuneralHomeId { get; set; }

        public string FuneralHomeDescription { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
