/*
 * An immutable pair of integer limits set by the constructor. Nothing checks that LowerLimit is at
 * most UpperLimit. Nothing here tests whether a number falls inside the range.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    public class NumericRange : ValueObject<NumericRange>
    {
        public NumericRange(int lowerLimit, int upperLimit)
        {
            LowerLimit = lowerLimit;
            UpperLimit = upperLimit;
        }

        protected NumericRange()
        {
        }

        public int LowerLimit { get; private set; }

        public int UpperLimit { get; private set; }
    }
}
