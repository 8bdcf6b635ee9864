/*
 * Filters rooms: match-all, or rooms of one exact Type, optionally narrowed by a case-insensitive
 * search on the room's or the funeral home's description.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.RoomAgg
{
    public static class RoomSpecifications
    {
        public static Specification<Room> DefaultSpec()
        {
            return new TrueSpecification<Room>();
        }

        public static Specification<Room> RoomType(int roomType, string text)
        {
            Specification<Room> specification = new DirectSpecification<Room>(r => r.Type == roomType);

            // Blank text skips the search, so RoomType(2, "") returns every room of type 2.
            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            return specification & new DirectSpecification<Room>(r => r.Description.ToLower().Contains(text) || r.FuneralHome.Description.ToLower().Contains(text));
        }
    }
}
