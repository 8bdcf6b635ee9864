/*
 * A number series defined by first, next and last numbers, plus padding, a prefix and a suffix.
 * IsLocked has a private setter, so only Lock and UnLock change it.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.NumberingSeriesAgg
{
    public class NumberingSeries : Entity
    {
        public string Description { get; set; }

        public int FirstNumber { get; set; }

        public int NextNumber { get; set; }

        public int LastNumber { get; set; }

        public int Padding { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
