/*
 * Checks that tickets get consecutive reference numbers and that a ticket added with an assignee
 * is opened at once. It also checks that rejecting a resolution re-opens the ticket while still
 * recording who resolved it.
 */
using System;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.MessagingModule.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.MessagingModule
{
    public class TicketTests
    {
        [Fact]
        public async Task TicketsAreNumberedInTurnAndAnAssignedOneIsOpen()
        {
            var service = Fixture.Resolve<ITicketAppService>();

            var first = await service.AddNewTicketAsync(new TicketDTO { Title = "Card stuck", Status = (byte)TicketStatus.New }, Fixture.ServiceHeader);
            var second = await service.AddNewTicketAsync(new TicketDTO { Title = "Statement", Status = (byte)TicketStatus.New, AssignedToId = Guid.NewGuid() }, Fixture.ServiceHeader);

            // Consecutive adds get reference numbers one apart, for example 41 then 42.
            Assert.Equal(first.ReferenceNumber + 1, second.ReferenceNumber);
            Assert.Equal((byte)TicketStatus.New, first.Status);
            // Both tickets were submitted as New, and only the one with AssignedToId set comes
            // back Open.
            Assert.Equal((byte)TicketStatus.Open, second.Status);
        }

        [Fact]
        public async Task RejectedResolutionReopensTheTicket()
        {
            var service = Fixture.Resolve<ITicketAppService>();
            var ticket = await service.AddNewTicketAsync(new TicketDTO { Title = "Wrong charge", Status = (byte)TicketStatus.New }, Fixture.ServiceHeader);
            ticket.Resolution = "Charge reversed";

            // Reject still returns true; the ticket goes to ReOpened and ResolvedBy is taken from
            // the header's user name.
            Assert.True(await service.ResolveTicketAsync(ticket, (int)TicketResolveOption.Reject, Fixture.ServiceHeader));

            var resolved = await service.FindTicketAsync(ticket.Id, Fixture.ServiceHeader);
            Assert.Equal((byte)TicketStatus.ReOpened, resolved.Status);
            Assert.Equal(Fixture.ServiceHeader.ApplicationUserName, resolved.ResolvedBy);
        }
    }
}
