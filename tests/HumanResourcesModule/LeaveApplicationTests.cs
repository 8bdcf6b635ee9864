/*
 * Exercises leave applications against a seeded employee whose balance for a new leave type comes
 * from one deductible addition in the leave history. Every application starts on the Monday field
 * and gives a number of days. The tests check the end date the service derives from those days,
 * that authorization deducts them only once, that an application over the balance is refused, and
 * that a second application is refused while the first is still in process.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.HolidayAgg;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.LeaveTypeAgg;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.HumanResourcesModule
{
    public class LeaveApplicationTests
    {
        /// <summary>
        /// This value falls on a Monday, so working-day counts begin at the start of a working
        /// week.
        /// </summary>
        private static readonly DateTime Monday = new DateTime(2031, 3, 3);

        /// <summary>
        /// Seeds a branch and an employee, then records the given days as a deductible addition,
        /// giving the employee that cumulative balance for the leave type.
        /// </summary>
        private static EmployeeDTO EmployeeWithLeave(LeaveType leaveType, double days)
        {
            var employee = Seed.Employee("Njeri", Seed.Branch("Embu").Id);

            Fixture.Resolve<ILeaveApplicationAppService>().AddNewEmployeeLeaveHistory(new EmployeeLeaveHistoryDTO { EmployeeId = employee.Id, LeaveTypeId = leaveType.Id, LeaveDays = days, Reference = "Annual entitlement", IsDeductible = true, AdjustmentType = (int)EmployeeLeaveHistoryAdjustmentType.Addition }, Fixture.ServiceHeader);

            return employee;
        }

        private static LeaveApplicationDTO Application(EmployeeDTO employee, LeaveType leaveType, double days)
        {
            // Start and end are both Monday. The assertions expect the service to replace
            // DurationEndDate with one worked out from LeaveDays and the leave type's day
            // category.
            return new LeaveApplicationDTO { EmployeeId = employee.Id, LeaveTypeId = leaveType.Id, LeaveTypeIsDeductible = true, LeaveDays = days, Reason = "Rest", Category = (int)LeaveApplicationCategory.CurrentDate, DurationStartDate = Monday, DurationEndDate = Monday };
        }

        [Fact]
        public void LeaveEndsAfterItsWorkingDaysSkippingWeekendsAndHolidaysAndIsDeductedOnceWhenAuthorized()
        {
            var leaveType = Fixture.Add(new LeaveType { Description = "Annual", DaysCategory = (int)LeaveDaysCategory.Working, IsDeductible = true });
            // A one-day holiday on Tuesday, so the working-day count has to skip it as well as the
            // weekend.
            Fixture.Add(new Holiday { Description = "Holiday", Duration = new Duration(Monday.AddDays(1), Monday.AddDays(1)) });
            var employee = EmployeeWithLeave(leaveType, 10);
            var service = Fixture.Resolve<ILeaveApplicationAppService>();

            var added = service.AddNewLeaveApplication(Application(employee, leaveType, 5), Fixture.ServiceHeader);

            // Five working days from Monday run as follows: Monday is day 1, Tuesday is the
            // holiday, Wednesday to Friday are days 2 to 4, the weekend is skipped, and the next
            // Monday is day 5. That gives Monday plus seven.
            Assert.Equal(Monday.AddDays(7), added.DurationEndDate);
            Assert.True(service.AuthorizeLeaveApplication(added.Id, (int)WorkflowRecordStatus.Authorized, Fixture.ServiceHeader));
            // Authorizing an already authorized application returns false, and the balance check
            // below shows nothing more was deducted.
            Assert.False(service.AuthorizeLeaveApplication(added.Id, (int)WorkflowRecordStatus.Authorized, Fixture.ServiceHeader));
            Assert.Equal((int)LeaveApplicationStatus.Authorized, service.FindLeaveApplication(added.Id, Fixture.ServiceHeader).Status);
            // The last history entry carries the running balance: 10 granted minus 5 taken leaves
            // 5.
            Assert.Equal(5, service.FindEmployeeLeaveHistories(employee.Id, leaveType.Id, Fixture.ServiceHeader).Last().CumulativeBalance);
        }

        [Fact]
        public void LeaveBeyondTheBalanceIsRefused()
        {
            var leaveType = Fixture.Add(new LeaveType { Description = "Annual", DaysCategory = (int)LeaveDaysCategory.Calendar, IsDeductible = true });
            var employee = EmployeeWithLeave(leaveType, 3);

            // Here the leave type counts calendar days, and 4 days against a balance of 3 are
            // refused with the message below.
            var exception = Assert.Throws<InvalidOperationException>(() => Fixture.Resolve<ILeaveApplicationAppService>().AddNewLeaveApplication(Application(employee, leaveType, 4), Fixture.ServiceHeader));

            Assert.Equal("Sorry, but '4' working day(s) will exceed the cumulative leave balance of '3' day(s) for the selected leave type!", exception.Message);
        }

        [Fact]
        public void SecondApplicationWhileOneIsInProcessIsRefused()
        {
            var leaveType = Fixture.Add(new LeaveType { Description = "Study", DaysCategory = (int)LeaveDaysCategory.Calendar, IsDeductible = true });
            var employee = EmployeeWithLeave(leaveType, 10);
            var service = Fixture.Resolve<ILeaveApplicationAppService>();

            var added = service.AddNewLeaveApplication(Application(employee, leaveType, 2), Fixture.ServiceHeader);

            // Counting calendar days, a two-day leave from Monday ends on Tuesday, because the
            // start day counts as day 1.
            Assert.Equal(Monday.AddDays(1), added.DurationEndDate);
            // The first application is not yet authorized, so even a one-day request within the
            // remaining balance is refused.
            Assert.Throws<InvalidOperationException>(() => service.AddNewLeaveApplication(Application(employee, leaveType, 1), Fixture.ServiceHeader));
        }
    }
}
