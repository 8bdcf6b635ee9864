/*
 * A currency with its description, symbol, ISO code and ISO number. IsLocked has a private setter,
 * so only Lock and UnLock change it.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.CurrencyAgg
{
    public class Currency : Entity
    {
        public string Description { get; set; }

        public string Symbol { get; set; }

        public string ISOCode { get; set; }

        public int ISONumber { get; set; }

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
