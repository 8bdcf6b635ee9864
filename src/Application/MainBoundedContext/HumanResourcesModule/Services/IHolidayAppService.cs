/*
 * Declares the holiday lookups used to compute leave end dates and to list the current posting
 * period's holidays. Only the calendar-day calculation takes no ServiceHeader.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
    public interface IHolidayAppService
    {
        DateTime FindNextWorkingDay(DateTime startDate, double days, ServiceHeader serviceHeader);

        DateTime FindNextBusinessDay(DateTime startDate, double days, ServiceHeader serviceHeader);

        DateTime FindNextCalendarDay(DateTime startDate, double days);

        List<HolidayDTO> FindHolidaysInCurrentPostingPeriod(ServiceHeader serviceHeader);
    }
}
