/*
 * An immutable charge rule pairing an integer Type with a Percentage and a FixedAmount. Nothing
 * here combines them into an amount.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    public class Charge : ValueObject<Charge>
    {
        public Charge(int type, decimal percentage, decimal fixedAmount)
        {
            Type = type;
            Percentage = percentage;
            FixedAmount = fixedAmount;
        }

        protected Charge()
        {
        }

        public int Type { get; private set; }

        public decimal Percentage { get; private set; }

        public decimal FixedAmount { get; private set; }
    }
}
