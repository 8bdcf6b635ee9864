/*
 * Checks temporary access controls for employees. A control whose dates cover today is found as
 * active with its branch and roles, and it adds its branch to the employee's branches. A control
 * that ended in the past is not active, yet the employee still cannot be given a second one.
 * AccessControl builds a DTO that covers each day from midnight to 23:59:59, with a fixed reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Xunit;

namespace Tests.AdministrationModule
{
    public class TemporaryAccessControlTests
    {
        private static TemporaryAccessControlDTO AccessControl(Guid employeeId, Guid branchId, Guid designationId, DateTime start, DateTime end)
        {
            return new TemporaryAccessControlDTO { EmployeeId = employeeId, BranchId = branchId, DesignationId = designationId, DurationStartDate = start, DurationEndDate = end, TimeDurationStartTime = TimeSpan.Zero, TimeDurationEndTime = new TimeSpan(23, 59, 59), Reason = "Relief" };
        }

        [Fact]
        public void ActiveAccessControlGrantsItsBranchAndRoles()
        {
            var home = Seed.Branch("Home");
            // The Guid in the relief branch description keeps it apart from the home branch and
            // from branches made in other runs.
            var relief = Seed.Branch("Relief " + Guid.NewGuid().ToString("N"));
            var employee = Seed.Employee("Achieng", home.Id);
            var service = Fixture.Resolve<ITemporaryAccessControlAppService>();
            var roleId = Guid.NewGuid();

            // A window from yesterday to tomorrow puts today inside it, so the control is active
            // now.
            var added = service.AddNewTemporaryAccessControl(AccessControl(employee.Id, relief.Id, employee.DesignationId, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)), Fixture.ServiceHeader);
            service.UpdateTemporaryAccessControlRoles(added.Id, new List<TemporaryAccessControlRoleDTO> { new TemporaryAccessControlRoleDTO { RoleId = roleId, RoleName = "Manager" } }, Fixture.ServiceHeader);

            Assert.Equal(relief.Description, service.FindActiveTemporaryAccessControlByEmployeeId(employee.Id, Fixture.ServiceHeader).BranchDescription);
            Assert.Equal(roleId, service.FindActiveTemporaryAccessControlRolesByEmployeeId(employee.Id, Fixture.ServiceHeader).Single().RoleId);
            // The expected sequence lists the home branch first and the relief branch second, so
            // GetBranchesForEmployee must return them in that order.
            Assert.Equal(new[] { home.Id, relief.Id }, Fixture.Resolve<IAuthorizationAppService>().GetBranchesForEmployee(employee.Id, Fixture.ServiceHeader).Select(x => x.Id));
        }

        [Fact]
        public void ExpiredAccessControlIsNotActiveAndEmployeeCannotHaveTwo()
        {
            var branch = Seed.Branch("Meru");
            var employee = Seed.Employee("Mutua", branch.Id);
            var service = Fixture.Resolve<ITemporaryAccessControlAppService>();

            // This window ended two days ago.
            service.AddNewTemporaryAccessControl(AccessControl(employee.Id, branch.Id, employee.DesignationId, DateTime.Today.AddDays(-9), DateTime.Today.AddDays(-2)), Fixture.ServiceHeader);

            // Because the window has ended, no active control is found.
            Assert.Null(service.FindActiveTemporaryAccessControlByEmployeeId(employee.Id, Fixture.ServiceHeader));
            // A second control is refused even though the first one has expired.
            Assert.Throws<InvalidOperationException>(() => service.AddNewTemporaryAccessControl(AccessControl(employee.Id, branch.Id, employee.DesignationId, DateTime.Today, DateTime.Today), Fixture.ServiceHeader));
        }
    }
}
