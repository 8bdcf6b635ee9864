/*
 * Finds the date a span of leave ends by stepping forward one day at a time from the start until
 * enough accepted days have passed. The working-day and business-day variants differ only in the
 * day-of-week test they hand to FindLastCountedDay. That method reads holiday dates once, through
 * FindHolidayDates, inside a read-only context scope. The calendar-day variant is plain arithmetic
 * with no database access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.HolidayAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    /// <summary>
    /// Counts leave days over the calendar: working days are Monday to Friday, business days Monday to Saturday,
    /// and holidays are never counted as either.
    /// </summary>
    public class HolidayAppService : IHolidayAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Holiday> _holidayRepository;
        private readonly IPostingPeriodAppService _postingPeriodAppService;

        public HolidayAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Holiday> holidayRepository, IPostingPeriodAppService postingPeriodAppService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (holidayRepository == null)
                throw new ArgumentNullException("holidayRepository");
            if (postingPeriodAppService == null)
                throw new ArgumentNullException("postingPeriodAppService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _holidayRepository = holidayRepository;
            _postingPeriodAppService = postingPeriodAppService;
        }

        public DateTime FindNextWorkingDay(DateTime startDate, double days, ServiceHeader serviceHeader)
        {
            return FindLastCountedDay(startDate, days, date => date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday, serviceHeader);
        }

        public DateTime FindNextBusinessDay(DateTime startDate, double days, ServiceHeader serviceHeader)
        {
            return FindLastCountedDay(startDate, days, date => date.DayOfWeek != DayOfWeek.Sunday, serviceHeader);
        }

        public DateTime FindNextCalendarDay(DateTime startDate, double days)
        {
            // The start date counts as day one, so 3 days lands two days later. Fractions round
            // up, so 2.5 becomes 3. Zero or negative values return the start date with its time
            // removed.
            return startDate.Date.AddDays(Math.Max(Math.Ceiling(days) - 1, 0));
        }

        public List<HolidayDTO> FindHolidaysInCurrentPostingPeriod(ServiceHeader serviceHeader)
        {
            var postingPeriodDTO = _postingPeriodAppService.FindCurrentPostingPeriod(serviceHeader);
            // With no current posting period the result is null, not an empty list.
            if (postingPeriodDTO == null)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = HolidaySpecifications.HolidayWithinDateRange(postingPeriodDTO.DurationStartDate, postingPeriodDTO.DurationEndDate);

                // The projection runs inside the using block, so the list is built before the
                // read-only scope is disposed.
                return _holidayRepository.AllMatching(spec, serviceHeader).ProjectedAsCollection<HolidayDTO>();
            }
        }

        private DateTime FindLastCountedDay(DateTime startDate, double days, Func<DateTime, bool> isCountedDayOfWeek, ServiceHeader serviceHeader)
        {
            // Partial days round up, so 0.5 counts as one day and 2.5 as three.
            var daysToCount = (int)Math.Ceiling(days);
            var date = startDate.Date;

            if (daysToCount <= 0)
                return date;

            // Holidays are loaded once, for a window from the start of twice the day count plus 31
            // days. For example, 3 days gives start to start + 37. Dates past that window are
            // tested only by day of week.
            var holidayDates = FindHolidayDates(date, date.AddDays(daysToCount * 2 + 31), serviceHeader);

            for (var counted = 0; ; date = date.AddDays(1))
            {
                // The start date itself counts when it passes. Because && short-circuits, counted
                // rises only on accepted days. Example: starting on a Friday for 3 working days
                // with no holidays gives Friday as 1, Monday as 2 and Tuesday as 3.
                if (isCountedDayOfWeek(date) && !holidayDates.Contains(date) && ++counted == daysToCount)
                    return date;
            }
        }

        private HashSet<DateTime> FindHolidayDates(DateTime startDate, DateTime endDate, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var holidays = _holidayRepository.AllMatching(HolidaySpecifications.HolidayWithinDateRange(startDate, endDate), serviceHeader);

                var holidayDates = new HashSet<DateTime>();

                // Each holiday is expanded into every date from its start to its end inclusive,
                // ignoring times. The set absorbs overlapping holidays, and a holiday that ends
                // before it starts adds nothing.
                foreach (var holiday in holidays)
                    for (var date = holiday.Duration.StartDate.Date; date <= holiday.Duration.EndDate.Date; date = date.AddDays(1))
                        holidayDates.Add(date);

                return holidayDates;
            }
        }
    }
}
