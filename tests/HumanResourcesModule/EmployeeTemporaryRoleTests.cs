/*
 * Checks temporary roles for an employee id made fresh per test, so no stored rows from other
 * tests match. A comma-separated role name becomes one role per name, and only roles whose dates
 * cover today count as active. Suppressed permissions are replaced as a whole set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Xunit;

namespace Tests.HumanResourcesModule
{
    public class EmployeeTemporaryRoleTests
    {
        /// <summary>
        /// Builds a role whose daily window spans the whole day, midnight to 23:59:59, so the
        /// outcome turns on the dates.
        /// </summary>
        private static EmployeeTemporaryRoleDTO Role(Guid employeeId, string roleNames, DateTime start, DateTime end)
        {
            return new EmployeeTemporaryRoleDTO { EmployeeId = employeeId, RoleName = roleNames, Reason = "Cover", DurationStartDate = start, DurationEndDate = end, TimeDurationStartTime = TimeSpan.Zero, TimeDurationEndTime = new TimeSpan(23, 59, 59) };
        }

        [Fact]
        public void EachListedRoleIsGrantedAndActiveOnlyWithinItsDates()
        {
            var service = Fixture.Resolve<IEmployeeTemporaryRoleAppService>();
            var employeeId = Guid.NewGuid();

            Assert.True(service.AddNewEmployeeTemporaryRole(Role(employeeId, "Teller,Cashier", DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)), Fixture.ServiceHeader));
            Assert.True(service.AddNewEmployeeTemporaryRole(Role(employeeId, "Manager", DateTime.Today.AddDays(1), DateTime.Today.AddDays(3)), Fixture.ServiceHeader));

            // Teller,Cashier gives two rows and Manager one, three in all; Manager starts
            // tomorrow, so the active names are Cashier and Teller, sorted to compare.
            Assert.Equal(3, service.FindEmployeeTemporaryRoles(employeeId, Fixture.ServiceHeader).Count);
            Assert.Equal(new[] { "Cashier", "Teller" }, service.FindActiveEmployeeTemporaryRoleNames(employeeId, Fixture.ServiceHeader).OrderBy(x => x));
        }

        [Fact]
        public void SuppressedPermissionsAreReplacedBySet()
        {
            var service = Fixture.Resolve<IEmployeeTemporaryRoleAppService>();
            var employeeId = Guid.NewGuid();
            service.AddNewEmployeeTemporaryRole(Role(employeeId, "Teller", DateTime.Today, DateTime.Today), Fixture.ServiceHeader);
            var roleId = service.FindEmployeeTemporaryRoles(employeeId, Fixture.ServiceHeader).Single().Id;
            Func<int[], List<EmployeeSuppressedPermissionDTO>> permissions = types => types.Select(t => new EmployeeSuppressedPermissionDTO { SystemPermissionType = t, Reason = "Audit" }).ToList();

            // Setting {1, 2} then {2, 3} on the same role leaves 2 and 3 active, so the second
            // call replaces the first set rather than adding to it.
            service.UpdateEmployeeSuppressedPermissions(roleId, permissions(new[] { 1, 2 }), Fixture.ServiceHeader);
            service.UpdateEmployeeSuppressedPermissions(roleId, permissions(new[] { 2, 3 }), Fixture.ServiceHeader);

            Assert.Equal(new[] { 2, 3 }, service.FindActiveEmployeeSuppressedSystemPermissionTypes(employeeId, Fixture.ServiceHeader).OrderBy(x => x));
        }
    }
}
