/*
 * Drives one workflow type through its queue for two records. The first record is checked and then
 * approved, and a later rejection of it is refused. The second record is declined and ends up with
 * the Rejected status. FetchWorkflowItemRecords then fills each item's records, and a text alert
 * whose body mentions the rejection must exist for the customer id of the employee who started the
 * workflow.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Domain.MainBoundedContext.MessagingModule.Aggregates.TextAlertAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.AdministrationModule
{
    public class WorkflowProcessorTests
    {
        [Fact]
        public async Task WorkflowGoesOnToApprovalOrEndsRejectedWithANotification()
        {
            var service = Fixture.Resolve<IWorkflowProcessorAppService>();
            var employee = Seed.Employee("Approver", Seed.Branch("Workflow branch").Id);
            var approvedRecordId = Guid.NewGuid();
            var rejectedRecordId = Guid.NewGuid();
            const int workflowType = (int)WorkflowTypes.GoodsReceivedNotes;

            Assert.True(await service.InitiateWorkflowAsync(approvedRecordId, employee.Id, workflowType, Fixture.ServiceHeader));
            // Starting a workflow a second time for the same record returns false.
            Assert.False(await service.InitiateWorkflowAsync(approvedRecordId, employee.Id, workflowType, Fixture.ServiceHeader));
            Assert.True(await service.ProcessWorkflowQueueAsync(approvedRecordId, workflowType, (int)WorkflowRecordStatus.Checked, Fixture.ServiceHeader));
            Assert.True(await service.ProcessWorkflowQueueAsync(approvedRecordId, workflowType, (int)WorkflowRecordStatus.Approved, Fixture.ServiceHeader));
            // After approval, a further step for the same record returns false.
            Assert.False(await service.ProcessWorkflowQueueAsync(approvedRecordId, workflowType, (int)WorkflowRecordStatus.Rejected, Fixture.ServiceHeader));

            Assert.True(await service.InitiateWorkflowAsync(rejectedRecordId, employee.Id, workflowType, Fixture.ServiceHeader));
            // A Declined step is accepted, but the stored record ends up with the Rejected status,
            // as the assertion on items[1] below shows.
            Assert.True(await service.ProcessWorkflowQueueAsync(rejectedRecordId, workflowType, (int)WorkflowRecordStatus.Declined, Fixture.ServiceHeader));

            var items = new List<WorkflowItemDTO> { new WorkflowItemDTO { Id = approvedRecordId }, new WorkflowItemDTO { Id = rejectedRecordId } };
            // The records are written into the passed items in place, so they are read back from
            // the same list.
            service.FetchWorkflowItemRecords(items, Fixture.ServiceHeader);
            Assert.Equal((int)WorkflowRecordStatus.Approved, Assert.Single(items[0].Records).Status);
            Assert.Equal((int)WorkflowRecordStatus.Rejected, Assert.Single(items[1].Records).Status);

            // The alert repository is queried inside a read-only scope, and the alert is matched
            // through the employee's CustomerId.
            using (Fixture.Resolve<IDbContextScopeFactory>().CreateReadOnly())
                Assert.Contains("rejected", Assert.Single(Fixture.Resolve<IRepository<TextAlert>>().AllMatching(new DirectSpecification<TextAlert>(x => x.CustomerId == employee.CustomerId), Fixture.ServiceHeader)).TextMessage.Body);
        }
    }
}
