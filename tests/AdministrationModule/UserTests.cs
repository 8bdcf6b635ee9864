/*
 * Checks the user service. It covers adding a user tied to an employee and a role and finding it
 * by name, role and text; refusing a second user for the same employee; and deciding whether a
 * user may use a system permission. The authorization tests first set ThirdPartyReference to the
 * user name and save it. They then grant the permission to the role and to the employee's branch,
 * and show that the answer is false unless both are granted. A temporary access control at that
 * branch that suppresses the permission withdraws it again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Xunit;

namespace Tests.AdministrationModule
{
    public class UserTests
    {
        [Fact]
        public async Task AddedUserIsFoundWithItsEmployeeAndRole()
        {
            var branch = Seed.Branch("Thika");
            var employee = Seed.Employee("Wanjiku", branch.Id);
            var role = await Fixture.Resolve<IRoleAppService>().AddNewRoleAsync(new RoleDTO { Description = "Teller" }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IUserAppService>();
            // Six random hex characters keep the user name unique across runs.
            var userName = "wanjiku" + Guid.NewGuid().ToString("N").Substring(0, 6);

            var added = await service.AddNewUserAsync(new UserDTO { Description = userName, EmployeeId = employee.Id, RoleId = role.Id }, Fixture.ServiceHeader);

            // The name is looked up in upper case though it was stored in lower case, and the
            // lookup must still find the user.
            var found = await service.FindUserByUsernameAsync(userName.ToUpper(), Fixture.ServiceHeader);
            Assert.Equal(added.Id, found.Id);
            // The branch description comes from the employee's branch, seeded just above.
            Assert.Equal("Thika", found.EmployeeBranchDescription);
            Assert.Equal(role.Id, (await service.FindRoleAsync(added.Id, Fixture.ServiceHeader)).Id);
            // Other users whose names contain "wanjiku" may also match, so the user is picked out
            // by id rather than with a plain Single.
            Assert.Equal(added.Id, (await service.FindUsersAsync("wanjiku", 0, 10, Fixture.ServiceHeader)).PageCollection.Single(x => x.Id == added.Id).Id);
        }

        [Fact]
        public async Task SecondUserForTheSameEmployeeIsRefused()
        {
            var employee = Seed.Employee("Otieno", Seed.Branch("Kisumu").Id);
            var role = await Fixture.Resolve<IRoleAppService>().AddNewRoleAsync(new RoleDTO { Description = "Clerk" }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IUserAppService>();
            await service.AddNewUserAsync(new UserDTO { Description = "otieno" + Guid.NewGuid().ToString("N"), EmployeeId = employee.Id, RoleId = role.Id }, Fixture.ServiceHeader);

            // The second user has a different name but the same employee, and that alone triggers
            // the refusal.
            var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => service.AddNewUserAsync(new UserDTO { Description = "otieno" + Guid.NewGuid().ToString("N"), EmployeeId = employee.Id, RoleId = role.Id }, Fixture.ServiceHeader));

            Assert.Equal("The specified employee already exists!", exception.Message);
        }

        [Fact]
        public async Task PermissionNeedsTheRoleAndTheBranchUnlessSuppressed()
        {
            var branch = Seed.Branch("Nyeri");
            var employee = Seed.Employee("Kamau", branch.Id);
            var role = await Fixture.Resolve<IRoleAppService>().AddNewRoleAsync(new RoleDTO { Description = "Supervisor" }, Fixture.ServiceHeader);
            var userName = "kamau" + Guid.NewGuid().ToString("N");
            var service = Fixture.Resolve<IUserAppService>();
            var user = await service.AddNewUserAsync(new UserDTO { Description = userName, EmployeeId = employee.Id, RoleId = role.Id }, Fixture.ServiceHeader);
            // The user name is also stored as ThirdPartyReference and saved, because the check
            // below passes the name as both of its first two arguments.
            user.ThirdPartyReference = userName;
            await service.UpdateUserAsync(user, Fixture.ServiceHeader);
            var permission = new Random().Next(100000, int.MaxValue);
            // A null branch id means no target branch is given for the check.
            Func<Task<bool>> isAuthorized = () => service.IsUserAuthorizedToAccessSystemPermissionTypeAsync(userName, userName, permission, null, Fixture.ServiceHeader);

            await Fixture.Resolve<ISystemPermissionTypeInRoleAppService>().AddSystemPermissionTypeInRoleAsync(permission, role.Id, Fixture.ServiceHeader);
            // With the permission granted to the role only, the user is not authorized.
            Assert.False(await isAuthorized());

            await Fixture.Resolve<ISystemPermissionTypeInBranchAppService>().AddSystemPermissionTypeInBranchAsync(permission, branch.Id, Fixture.ServiceHeader);
            // Once the permission is also granted to the employee's branch, the user is
            // authorized.
            Assert.True(await isAuthorized());

            var accessControlService = Fixture.Resolve<ITemporaryAccessControlAppService>();
            var accessControl = accessControlService.AddNewTemporaryAccessControl(new TemporaryAccessControlDTO { EmployeeId = employee.Id, BranchId = branch.Id, DesignationId = employee.DesignationId, DurationStartDate = DateTime.Today, DurationEndDate = DateTime.Today, TimeDurationStartTime = TimeSpan.Zero, TimeDurationEndTime = new TimeSpan(23, 59, 59), Reason = "Audit" }, Fixture.ServiceHeader);
            // This control covers today at the employee's own branch and lists the permission as
            // suppressed, which takes the authorization away again.
            accessControlService.UpdateTemporaryAccessControlSuppressedPermissions(accessControl.Id, new System.Collections.Generic.List<TemporaryAccessControlSuppressedPermissionDTO> { new TemporaryAccessControlSuppressedPermissionDTO { SystemPermissionType = permission } }, Fixture.ServiceHeader);
            Assert.False(await isAuthorized());
        }

        [Fact]
        public async Task TargetBranchMustBeOneTheEmployeeIsAuthorizedAt()
        {
            var branch = Seed.Branch("Othaya");
            var employee = Seed.Employee("Njeri", branch.Id);
            var role = await Fixture.Resolve<IRoleAppService>().AddNewRoleAsync(new RoleDTO { Description = "Cashier" }, Fixture.ServiceHeader);
            var userName = "njeri" + Guid.NewGuid().ToString("N");
            var service = Fixture.Resolve<IUserAppService>();
            var user = await service.AddNewUserAsync(new UserDTO { Description = userName, EmployeeId = employee.Id, RoleId = role.Id }, Fixture.ServiceHeader);
            user.ThirdPartyReference = userName;
            await service.UpdateUserAsync(user, Fixture.ServiceHeader);
            var permission = new Random().Next(100000, int.MaxValue);
            await Fixture.Resolve<ISystemPermissionTypeInRoleAppService>().AddSystemPermissionTypeInRoleAsync(permission, role.Id, Fixture.ServiceHeader);
            await Fixture.Resolve<ISystemPermissionTypeInBranchAppService>().AddSystemPermissionTypeInBranchAsync(permission, branch.Id, Fixture.ServiceHeader);

            // The permission is granted to both the role and the employee's branch, so targeting
            // that branch is authorized.
            Assert.True(await service.IsUserAuthorizedToAccessSystemPermissionTypeAsync(userName, userName, permission, branch.Id, Fixture.ServiceHeader));
            // A branch seeded only here is not one the employee is authorized at, so targeting it
            // gives false.
            Assert.False(await service.IsUserAuthorizedToAccessSystemPermissionTypeAsync(userName, userName, permission, Seed.Branch("Mukurweini").Id, Fixture.ServiceHeader));
        }
    }
}
