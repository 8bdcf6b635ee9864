/*
 * Checks that a relationship manager is stored and found by employee id. It also checks that the
 * same employee can't be registered twice, and that a manager with no employee, customer or
 * supplier reference is refused.
 */
using System;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.MessagingModule.Services;
using Xunit;

namespace Tests.MessagingModule
{
    public class RelationshipManagerTests
    {
        [Fact]
        public void ManagerIsFoundByEmployeeAndRegisteredOnce()
        {
            var service = Fixture.Resolve<IRelationshipManagerAppService>();
            var employeeId = Guid.NewGuid();
            // The same DTO is sent twice, so the second add runs into the check for an existing
            // employee.
            var manager = new RelationshipManagerDTO { ReferenceId = employeeId, EmployeeId = employeeId, Type = 1, Remarks = "Corporate desk" };

            var added = service.AddNewRelationshipManager(manager, Fixture.ServiceHeader);

            Assert.Equal(added.Id, service.FindRelationshipManagerByEmployeeId(employeeId, Fixture.ServiceHeader).Id);
            var exception = Assert.Throws<InvalidOperationException>(() => service.AddNewRelationshipManager(manager, Fixture.ServiceHeader));
            Assert.Equal("Sorry, but the selected employee already exists as a relationship manager!", exception.Message);
        }

        [Fact]
        public void ManagerWithoutReferenceIsRefused()
        {
            // Only Type is set and every reference id is left at its default, so the add is
            // refused with the message below.
            var exception = Assert.Throws<InvalidOperationException>(() => Fixture.Resolve<IRelationshipManagerAppService>().AddNewRelationshipManager(new RelationshipManagerDTO { Type = 1 }, Fixture.ServiceHeader));

            Assert.Equal("Sorry, but employee OR customer OR supplier cannot be null!", exception.Message);
        }
    }
}
