/*
 * Tests message and survey groups: which customers a group reaches, and how updates replace its
 * targets. Customers come from MessagingSetup and Seed. Each group carries a target kind and a
 * list of target identifiers, and the services resolve those identifiers to customers. The message
 * group add and update calls return only a bool, so tests find the stored group by a description
 * made unique with a GUID. The role test also sends a text alert to its group and polls until the
 * background work has written the recipients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.MessagingModule.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.MessagingModule
{
    public class GroupTests
    {
        [Fact]
        public void MessageGroupReachesTheCustomersOfItsEmployers()
        {
            // The employer id becomes the target identifier. A second customer under another
            // employer checks that the group doesn't reach everyone.
            var employerId = Guid.NewGuid();
            var member = MessagingSetup.AddCustomer("Faith", MessagingSetup.NewMobileLine(), employerId);
            MessagingSetup.AddCustomer("Other", MessagingSetup.NewMobileLine(), Guid.NewGuid());
            var service = Fixture.Resolve<IMessageGroupAppService>();
            var name = "Teachers " + employerId.ToString("N");
            // The target kind is Region, while the identifier is the employer id; the test expects
            // the group to reach customers through that employer.
            var group = new MessageGroupDTO { Description = name, Target = (int)MessageTarget.Region, MembershipStatus = MessagingSetup.MembershipStatus };

            Assert.True(service.AddNewMessageGroup(group, new List<MessageGroupTargetDTO> { new MessageGroupTargetDTO { TargetIdentifier = employerId.ToString() } }, true, Fixture.ServiceHeader));

            // Looks the group up by its unique description to get its id.
            var groupId = service.FindMessageGroups(name, 0, 10, Fixture.ServiceHeader).PageCollection.Single().Id;
            // With no search text and the All filter, only the customer of the target employer is
            // found.
            Assert.Equal(member.Id, service.FindCustomersByMessageGroupId(groupId, null, (int)CustomerFilter.All, 0, 10, Fixture.ServiceHeader).PageCollection.Single().Id);
        }

        [Fact]
        public void MessageGroupTargetsChangeWhenOnlyTheTargetsAreUpdated()
        {
            var service = Fixture.Resolve<IMessageGroupAppService>();
            var name = "Drivers " + Guid.NewGuid().ToString("N");
            var group = new MessageGroupDTO { Description = name, Target = (int)MessageTarget.Region, MembershipStatus = MessagingSetup.MembershipStatus };
            service.AddNewMessageGroup(group, new List<MessageGroupTargetDTO> { new MessageGroupTargetDTO { TargetIdentifier = Guid.NewGuid().ToString() } }, true, Fixture.ServiceHeader);
            // The DTO gets its id only after the lookup, so the update below addresses the stored
            // group.
            group.Id = service.FindMessageGroups(name, 0, 10, Fixture.ServiceHeader).PageCollection.Single().Id;
            var employerId = Guid.NewGuid().ToString();

            // Only the targets differ from the stored group, and the earlier random target is
            // replaced.
            Assert.True(service.UpdateMessageGroup(group, new List<MessageGroupTargetDTO> { new MessageGroupTargetDTO { TargetIdentifier = employerId } }, true, Fixture.ServiceHeader));

            // Exactly one target remains, and it is the new one.
            Assert.Equal(employerId, service.FindMessageGroupTargets(group.Id, Fixture.ServiceHeader).Single().TargetIdentifier);
        }

        [Fact]
        public async Task MessageGroupOfARoleReachesTheCustomersOfItsUsers()
        {
            // The unique role description also serves as the group's description and as its target
            // identifier.
            var role = await Fixture.Resolve<IRoleAppService>().AddNewRoleAsync(new RoleDTO { Description = "Cashiers " + Guid.NewGuid().ToString("N") }, Fixture.ServiceHeader);
            var cashier = Seed.Employee("Njeri", Seed.Branch("Nyeri").Id);
            // The user ties the cashier employee to the role, and through the role to the group.
            await Fixture.Resolve<IUserAppService>().AddNewUserAsync(new UserDTO { Description = "njeri" + Guid.NewGuid().ToString("N"), EmployeeId = cashier.Id, RoleId = role.Id }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IMessageGroupAppService>();

            // A role group names its role by description, not by id.
            Assert.True(service.AddNewMessageGroup(new MessageGroupDTO { Description = role.Description, Target = (int)MessageTarget.Role }, new List<MessageGroupTargetDTO> { new MessageGroupTargetDTO { TargetIdentifier = role.Description } }, true, Fixture.ServiceHeader));

            var groupId = service.FindMessageGroups(role.Description, 0, 10, Fixture.ServiceHeader).PageCollection.Single().Id;
            // The customer reached is the one behind the cashier employee.
            Assert.Equal(cashier.CustomerId, service.FindCustomersByMessageGroupId(groupId, null, (int)CustomerFilter.All, 0, 10, Fixture.ServiceHeader).PageCollection.Single().Id);

            // The text alert to the group loads its recipients in the background, by bulk copy through the SQL Server stand-in.
            var batches = Fixture.Resolve<IBulkMessageBatchAppService>();
            // Recipients is the group id as text, and RecipientDescriptions is the role name that
            // the batch search below matches on.
            Assert.True(batches.AddTextAlertsWithHistory(new GroupTextAlertDTO { BranchId = cashier.BranchId, Recipients = groupId.ToString(), RecipientDescriptions = role.Description, TextMessageBody = "Hello" }, Fixture.ServiceHeader));
            var entries = 0;
            // Polls up to 100 times, 100 ms apart (about ten seconds), and stops at the first pass
            // that finds any entry. It searches PendingDeferred batches dated from today to a day
            // ahead that match the role description.
            for (var i = 0; i < 100 && entries == 0; i++, await Task.Delay(100))
                foreach (var batch in batches.FindBulkMessageBatches((int)BatchStatus.PendingDeferred, DateTime.Today, DateTime.Now.AddDays(1), role.Description, 0, 10, Fixture.ServiceHeader).PageCollection)
                    entries += batches.FindBulkMessageBatchEntries(batch.Id, null, (int)CustomerFilter.All, 0, 10, Fixture.ServiceHeader).ItemsCount;

            // The role has one user, so the batches hold exactly one recipient.
            Assert.Equal(1, entries);
        }

        [Fact]
        public async Task SurveyGroupTargetsAreReplacedWhenDeletesAreHonored()
        {
            var first = MessagingSetup.AddCustomer("Alice", MessagingSetup.NewMobileLine());
            var second = MessagingSetup.AddCustomer("Brian", MessagingSetup.NewMobileLine());
            var service = Fixture.Resolve<ISurveyGroupAppService>();
            var group = await service.AddNewSurveyGroupAsync(new SurveyGroupDTO { Description = "Pilot", Target = (int)MessageTarget.Individual, MembershipStatus = MessagingSetup.MembershipStatus }, Fixture.ServiceHeader);
            // The group first targets the first customer.
            await service.UpdateSurveyGroupTargetsAsync(group.Id, new List<SurveyGroupTargetDTO> { new SurveyGroupTargetDTO { TargetIdentifier = first.Id.ToString() } }, true, Fixture.ServiceHeader);

            // With deletes honored, the second call replaces the first customer instead of adding
            // a second one.
            await service.UpdateSurveyGroupTargetsAsync(group.Id, new List<SurveyGroupTargetDTO> { new SurveyGroupTargetDTO { TargetIdentifier = second.Id.ToString() } }, true, Fixture.ServiceHeader);

            // Only the second customer is reached.
            Assert.Equal(second.Id, (await service.FindCustomersBySurveyGroupIdAsync(group.Id, null, 0, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().Id);
        }

        [Fact]
        public async Task SurveyGroupTargetsChangeWhenOnlyTheTargetsAreUpdated()
        {
            var service = Fixture.Resolve<ISurveyGroupAppService>();
            var group = await service.AddNewSurveyGroupAsync(new SurveyGroupDTO { Description = "Pilot", Target = (int)MessageTarget.Individual, MembershipStatus = MessagingSetup.MembershipStatus }, Fixture.ServiceHeader);
            await service.UpdateSurveyGroupTargetsAsync(group.Id, new List<SurveyGroupTargetDTO> { new SurveyGroupTargetDTO { TargetIdentifier = Guid.NewGuid().ToString() } }, true, Fixture.ServiceHeader);
            var customerId = Guid.NewGuid().ToString();

            // UpdateSurveyGroupAsync also replaces the target list, here with a single new
            // identifier.
            Assert.True(await service.UpdateSurveyGroupAsync(group, new List<SurveyGroupTargetDTO> { new SurveyGroupTargetDTO { TargetIdentifier = customerId } }, true, Fixture.ServiceHeader));

            Assert.Equal(customerId, (await service.FindSurveyGroupTargetsAsync(group.Id, Fixture.ServiceHeader)).Single().TargetIdentifier);
        }

        [Fact]
        public async Task SurveyGroupLosesAllTargetsWhenAllAreRemoved()
        {
            var service = Fixture.Resolve<ISurveyGroupAppService>();
            var group = await service.AddNewSurveyGroupAsync(new SurveyGroupDTO { Description = "Pilot", Target = (int)MessageTarget.Individual, MembershipStatus = MessagingSetup.MembershipStatus }, Fixture.ServiceHeader);
            await service.UpdateSurveyGroupTargetsAsync(group.Id, new List<SurveyGroupTargetDTO> { new SurveyGroupTargetDTO { TargetIdentifier = Guid.NewGuid().ToString() } }, true, Fixture.ServiceHeader);

            // An empty list with deletes honored removes every target.
            Assert.True(await service.UpdateSurveyGroupAsync(group, new List<SurveyGroupTargetDTO>(), true, Fixture.ServiceHeader));

            // With no targets left, the find returns null rather than an empty list.
            Assert.Null(await service.FindSurveyGroupTargetsAsync(group.Id, Fixture.ServiceHeader));
        }
    }
}
