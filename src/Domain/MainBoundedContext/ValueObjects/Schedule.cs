using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    /// <summary>
    /// When a standing order falls due: how many times a year, whether due dates are rebased, and whether the first one is
    /// the start date itself.
    /// </summary>
    public class Schedule : ValueObject<Schedule>
    {
        public Schedule(int frequency, bool rebaseDueDate, bool useStartDate)
        {
            Frequency = frequency;
            RebaseDueDate = rebaseDueDate;
            UseStartDate = useStartDate;
        }

        protected Schedule()
        {
        }

        public int Frequency { get; private set; }

        public bool RebaseDueDate { get; private set; }

        public bool UseStartDate { get; private set; }
    }
}
