using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public static class UberUtil
    {
        public static DateTime GetLastDayOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
        }

        /// <summary>
        /// The first due date of a schedule that starts on startDate (today when null): one period
        /// after it, pinned to the month end when rebaseDueDate is set.
        /// </summary>
        public static DateTime SeedDueDate(int paymentFrequencyPerYear, DateTime? startDate, bool rebaseDueDate)
        {
            var date = (startDate ?? DateTime.Today).Date;

            DateTime dueDate;

            switch ((PaymentFrequencyPerYear)paymentFrequencyPerYear)
            {
                case PaymentFrequencyPerYear.Daily:
                    dueDate = date.AddDays(1);
                    break;
                case PaymentFrequencyPerYear.Weekly:
                    dueDate = date.AddDays(7);
                    break;
                case PaymentFrequencyPerYear.BiWeekly:
                    dueDate = date.AddDays(14);
                    break;
                case PaymentFrequencyPerYear.SemiMonthly:
                    dueDate = date.AddDays(15);
                    break;
                default:
                    dueDate = date.AddMonths(paymentFrequencyPerYear > 0 && paymentFrequencyPerYear <= 12 ? 12 / paymentFrequencyPerYear : 1);
                    break;
            }

            return rebaseDueDate && paymentFrequencyPerYear == (int)PaymentFrequencyPerYear.Monthly ? GetLastDayOfMonth(dueDate) : dueDate;
        }

        /// <summary>
        /// The value date of a batch for a month: the batch's own value date when given, else the
        /// last day of that month in the given year.
        /// </summary>
        public static DateTime GetValueDate(int month, int year, DateTime? valueDate)
        {
            return valueDate ?? GetLastDayOfMonth(new DateTime(year, Math.Min(Math.Max(month, 1), 12), 1));
        }

        public static int CalculateMonthsBetween(DateTime startDate, DateTime endDate)
        {
            return Math.Abs((endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month);
        }

        public static IEnumerable<DateTime> EachDay(DateTime from, DateTime thru)
        {
            for (var day = from.Date; day <= thru.Date; day = day.AddDays(1))
                yield return day;
        }

        public static bool IsBusinessDay(DateTime date, IEnumerable<DateTime> holidays)
        {
            return date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday
                && (holidays == null || !holidays.Any(holiday => holiday.Date == date.Date));
        }

        /// <summary>
        /// The date that lies the given number of business days after date.
        /// </summary>
        public static DateTime GetBusinessDay(DateTime date, int businessDays, IEnumerable<DateTime> holidays)
        {
            var result = date.Date;

            while (businessDays > 0)
            {
                result = result.AddDays(1);

                if (IsBusinessDay(result, holidays))
                    businessDays--;
            }

            return result;
        }

        /// <summary>
        /// The business days from firstDay to lastDay, both counted.
        /// </summary>
        public static int BusinessDaysUntil(DateTime firstDay, DateTime lastDay, params DateTime[] holidays)
        {
            return EachDay(firstDay, lastDay).Count(day => IsBusinessDay(day, holidays));
        }

        /// <summary>
        /// How alike two texts are, as a percentage (100 when equal), from their Levenshtein distance.
        /// </summary>
        public static double ComputeLevenshteinScore(string source, string target)
        {
            source = source ?? string.Empty;
            target = target ?? string.Empty;

            var length = Math.Max(source.Length, target.Length);

            if (length == 0)
                return 100d;

            var distance = new int[source.Length + 1, target.Length + 1];

            for (var i = 0; i <= source.Length; i++)
                distance[i, 0] = i;

            for (var j = 0; j <= target.Length; j++)
                distance[0, j] = j;

            for (var i = 1; i <= source.Length; i++)
                for (var j = 1; j <= target.Length; j++)
                    distance[i, j] = Math.Min(Math.Min(distance[i - 1, j] + 1, distance[i, j - 1] + 1),
                        distance[i - 1, j - 1] + (source[i - 1] == target[j - 1] ? 0 : 1));

            return Math.Round((1d - (double)distance[source.Length, target.Length] / length) * 100d, 2);
        }

        /// <summary>
        /// The value of an arithmetic expression, or null when it cannot be evaluated.
        /// </summary>
        public static double? EvaluateMathExpression(string expression)
        {
            try
            {
                return Convert.ToDouble(new DataTable().Compute(expression, null));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
