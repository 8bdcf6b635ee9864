/*
 * Supplies a single boolean constant named Descending whose value is false.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public static class SortHelper
    {
        public const bool Descending = false;
    }
}
