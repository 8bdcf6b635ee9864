using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    /// <summary>
    /// How a pallet is stacked: TI packs on each layer, HI layers high.
    /// </summary>
    public class Pallet : ValueObject<Pallet>
    {
        public int TI { get; private set; }

        public int HI { get; private set; }

        protected Pallet()
        {
        }

        public Pallet(int ti, int hi)
        {
            TI = ti;
            HI = hi;
        }
    }
}
