/*
 * Checks the role service in four ways: adding a role and finding it by text, refusing a role
 * without a description, replacing a menu's roles when a new mapping is saved, and granting,
 * finding and revoking a system permission for a role. Random menu ids and permission numbers of
 * at least 100000 keep each test's rows apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Xunit;

namespace Tests.AdministrationModule
{
    public class RoleTests
    {
        [Fact]
        public async Task AddedRoleIsFoundByText()
        {
            var service = Fixture.Resolve<IRoleAppService>();
            // The Guid suffix makes the text search return exactly one role.
            var name = "Auditor " + Guid.NewGuid().ToString("N");

            var added = await service.AddNewRoleAsync(new RoleDTO { Description = name }, Fixture.ServiceHeader);

            Assert.Equal(added.Id, (await service.FindRolesAsync(name, Fixture.ServiceHeader)).Single().Id);
        }

        [Fact]
        public async Task RoleWithoutDescriptionIsRefused()
        {
            // A bare RoleDTO has no description, and the exact message text is asserted.
            var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IRoleAppService>().AddNewRoleAsync(new RoleDTO(), Fixture.ServiceHeader));

            Assert.Equal("Description is required.", exception.Message);
        }

        [Fact]
        public async Task MappingMenusReplacesTheRolesOfTheMenu()
        {
            var service = Fixture.Resolve<IRoleAppService>();
            var menuId = new Random().Next(100000, int.MaxValue);
            var roles = new List<RoleDTO>();
            for (var i = 0; i < 3; i++)
                roles.Add(await service.AddNewRoleAsync(new RoleDTO { Description = "Menu role " + i }, Fixture.ServiceHeader));
            // Builds a mapping of menuId to the roles at the given list indexes; for example, {0,
            // 1} maps the first two roles.
            Func<int[], MenusInRoleDTO> mapping = indexes => new MenusInRoleDTO { MenuId = menuId, MenuInRoles = indexes.Select(i => new MenuInRoleDTO { RoleId = roles[i].Id, MenuId = menuId }).ToList() };

            await service.MapMenusInRoleAsync(mapping(new[] { 0, 1 }), Fixture.ServiceHeader);
            // The second mapping {1, 2} replaces the first, so role 0 must be gone and only roles
            // 1 and 2 may remain. Both sides are sorted before comparing, so the order the service
            // returns does not matter.
            await service.MapMenusInRoleAsync(mapping(new[] { 1, 2 }), Fixture.ServiceHeader);

            var mapped = await service.FindRolesByMenuCode(Fixture.ServiceHeader, menuId);
            Assert.Equal(new[] { roles[1].Id, roles[2].Id }.OrderBy(x => x), mapped.OrderBy(x => x));
            // Role 2 appears only in the surviving mapping, so it must map to exactly this menu.
            Assert.Equal(new List<int> { menuId }, await service.FindMenusByRoleId(roles[2].Id, Fixture.ServiceHeader));
        }

        [Fact]
        public async Task PermissionGrantedToRoleFindsTheRole()
        {
            var role = await Fixture.Resolve<IRoleAppService>().AddNewRoleAsync(new RoleDTO { Description = "Approver" }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<ISystemPermissionTypeInRoleAppService>();
            var permission = new Random().Next(100000, int.MaxValue);

            Assert.True(await service.AddSystemPermissionTypeInRoleAsync(permission, role.Id, Fixture.ServiceHeader));
            // Granting the same permission to the same role a second time reports false.
            Assert.False(await service.AddSystemPermissionTypeInRoleAsync(permission, role.Id, Fixture.ServiceHeader));

            Assert.Equal(role.Id, (await service.FindRolesBySystemPermissionTypeAsync(permission, Fixture.ServiceHeader)).Single().Id);
            Assert.True(await service.RemoveSystemPermissionTypeInRoleAsync(permission, role.Id, Fixture.ServiceHeader));
            // After the removal succeeds, the role must no longer hold the permission.
            Assert.False(await service.IsSystemPermissionTypeInRoleAsync(permission, role.Id, Fixture.ServiceHeader));
        }
    }
}
