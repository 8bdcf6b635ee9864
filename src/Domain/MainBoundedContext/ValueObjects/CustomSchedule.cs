/*
 * An immutable repeat rule: a count and an integer unit, plus one flag for each of the seven
 * weekdays. The constructor sets all nine values together. Any mix of days can be stored,
 * including none.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    /// <summary>
    /// How often an event repeats (every Frequency units of FrequencyType) and on which days of the week.
    /// </summary>
    public class CustomSchedule : ValueObject<CustomSchedule>
    {
        public int Frequency { get; private set; }

        public int FrequencyType { get; private set; }

        public bool Monday { get; private set; }

        public bool Tuesday { get; private set; }

        public bool Wednesday { get; private set; }

        public bool Thursday { get; private set; }

        public bool Friday { get; private set; }

        public bool Saturday { get; private set; }

        public bool Sunday { get; private set; }

        protected CustomSchedule()
        {
        }

        /// <summary>
        /// The constructor does not check that frequency is positive, that frequencyType is a known
        /// value, or that any day is chosen.
        /// </summary>
        public CustomSchedule(int frequency, int frequencyType, bool monday, bool tuesday, bool wednesday, bool thursday, bool friday, bool saturday, bool sunday)
        {
            Frequency = frequency;
            FrequencyType = frequencyType;
            Monday = monday;
            Tuesday = tuesday;
            Wednesday = wednesday;
            Thursday = thursday;
            Friday = friday;
            Saturday = saturday;
            Sunday = sunday;
        }
    }
}
