/*
 * Holds, as an immutable value, the amount of cash for each of eleven denominations. The
 * constructor takes the eleven values in the same order as the properties. TotalValue derives
 * their sum.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    /// <summary>
    /// The value of cash held in each note and coin denomination.
    /// </summary>
    public class Denomination : ValueObject<Denomination>
    {
        public decimal OneThousandValue { get; private set; }

        public decimal FiveHundredValue { get; private set; }

        public decimal TwoHundredValue { get; private set; }

        public decimal OneHundredValue { get; private set; }

        public decimal FiftyValue { get; private set; }

        /// <summary>
        /// The property name is kept as written. Code binding to it by name must use this spelling.
        /// </summary>
        public decimal FourtyValue { get; private set; }

        public decimal TwentyValue { get; private set; }

        public decimal TenValue { get; private set; }

        public decimal FiveValue { get; private set; }

        public decimal OneValue { get; private set; }

        public decimal FiftyCentValue { get; private set; }

        /// <summary>
        /// The total is recomputed on each read and never stored. The fields are added as they are,
        /// with no multiplication by face value. For example, 2000 in OneThousandValue, 500 in
        /// FiftyValue and 0.50 in FiftyCentValue give 2500.50.
        /// </summary>
        public decimal TotalValue
        {
            get { return OneThousandValue + FiveHundredValue + TwoHundredValue + OneHundredValue + FiftyValue + FourtyValue + TwentyValue + TenValue + FiveValue + OneValue + FiftyCentValue; }
        }

        protected Denomination()
        {
        }

        public Denomination(decimal oneThousandValue, decimal fiveHundredValue, decimal twoHundredValue, decimal oneHundredValue, decimal fiftyValue, decimal fourtyValue,
            decimal twentyValue, decimal tenValue, decimal fiveValue, decimal oneValue, decimal fiftyCentValue)
        {
            OneThousandValue = oneThousandValue;
            FiveHundredValue = fiveHundredValue;
            TwoHundredValue = twoHundredValue;
            OneHundredValue = oneHundredValue;
            FiftyValue = fiftyValue;
            FourtyValue = fourtyValue;
            TwentyValue = twentyValue;
            TenValue = tenValue;
            FiveValue = fiveValue;
            OneValue = oneValue;
            FiftyCentValue = fiftyCentValue;
        }
    }
}
