/*
 * Builds a new EventRegister by copying each argument unchanged into the matching property, then
 * calls GenerateNewIdentity before returning it. No argument is checked or trimmed.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EventRegisterAgg
{
    public static class EventRegisterFactory
    {
        public static EventRegister CreateEventRegister(Guid employeeId, string title, string description, int type, Duration duration, TimeDuration timeDuration, CustomSchedule customSchedule, ScheduleEnd scheduleEnd, string location, string remarks)
        {
            var eventRegister = new EventRegister
            {
                EmployeeId = employeeId,
                Title = title,
                Description = description,
                Type = type,
                Duration = duration,
                TimeDuration = timeDuration,
                CustomSchedule = customSchedule,
                ScheduleEnd = scheduleEnd,
                Location = location,
                Remarks = remarks,
            };

            // This runs after the initializer, so the call sees the object with all of its values
            // set. An EventRegister built with new elsewhere does not get this call from here.
            eventRegister.GenerateNewIdentity();

            return eventRegister;
        }
    }
}
