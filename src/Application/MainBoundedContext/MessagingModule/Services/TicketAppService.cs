/*
 * Creates, reads, updates and resolves tickets for the messaging module, converting between
 * TicketDTO and the Ticket entity. Each public method opens its own database context scope from
 * the injected factory: writes use a normal scope and commit through its SaveChangesAsync, while
 * reads use a read-only scope. The repository does the loading, querying, adding and merging
 * inside that scope, and results are projected back to DTOs. Add and update share one rule: a
 * ticket with a non-empty assignee is forced to the Open status whatever status the DTO carried.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.MessagingModule;
using Domain.MainBoundedContext.MessagingModule.Aggregates.TicketAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public class TicketAppService : ITicketAppService
    {
        /// <summary>
        /// Scopes from this factory wrap each operation; repository calls only take part in a unit
        /// of work while such a scope is open.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Ticket> _ticketRepository;

        /// <summary>
        /// Both dependencies are required, and a null for either fails construction with
        /// ArgumentNullException.
        /// </summary>
        public TicketAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Ticket> ticketRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (ticketRepository == null)
                throw new ArgumentNullException("ticketRepository");
            _dbContextScopeFactory = dbContextScopeFactory;
            _ticketRepository = ticketRepository;
        }

        /// <summary>
        /// Add new Ticket 
        /// </summary>
        /// <param name="ticketDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<TicketDTO> AddNewTicketAsync(TicketDTO ticketDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null before any scope is opened, so nothing touches the database.
            if (ticketDTO == null)
                return null;

            // Observation: Because the save operation could be part of larger atomic operation, ambient 
            // dbcontext scope is being created here instead of repositories.
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The factory builds the entity from the DTO fields, and the next steps may
                // override two of them. ReferenceNumber comes from one above the table's current
                // maximum. On an empty table MAX is null, ISNULL turns it into 0 and the ticket
                // gets 1. With a maximum of 41 it gets 42. The table name joins the configured
                // prefix to the repository's pluralized name.
                var newTicket = TicketFactory.CreateTicket(
                    ticketDTO.RelationshipManagerId,
                    ticketDTO.AssignedToId,
                    ticketDTO.ReferenceId,
                    ticketDTO.Category,
                    ticketDTO.Mode,
                    ticketDTO.Status,
                    ticketDTO.Priority,
                    ticketDTO.ReferenceType,
                    ticketDTO.Title,
                    ticketDTO.Description,
                    ticketDTO.Resolution,
                    ticketDTO.SecondaryDescription);

                // Determine the ReferenceNumber based on the last ReferenceNumber in the table, otherwise 1
                newTicket.ReferenceNumber = _ticketRepository.DatabaseSqlQuery<int>(
                    $"SELECT ISNULL(MAX(ReferenceNumber),0) + 1 AS Expr1 FROM {DefaultSettings.Instance.TablePrefix}{_ticketRepository.Pluralize()}",
                    serviceHeader).FirstOrDefault();

                // A ticket with an assignee starts as Open; when AssignedToId is null or
                // Guid.Empty, the status given in the DTO is kept.
                if (newTicket.AssignedToId.HasValue && newTicket.AssignedToId.Value != Guid.Empty)
                {
                    if (newTicket.AssignedToId != null)
                        newTicket.Status = (byte)TicketStatus.Open;
                }

                // Add only stages the entity, and nothing is written until SaveChangesAsync on the
                // scope. The DTO is projected after the save has finished.
                _ticketRepository.Add(newTicket, serviceHeader);
                await dbContextScope.SaveChangesAsync(serviceHeader);

                return newTicket.ProjectedAs<TicketDTO>();
            }
        }

        /// <summary>
        /// Find Ticket 
        /// </summary>
        /// <param name="ticketId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<TicketDTO> FindTicketAsync(Guid ticketId, ServiceHeader serviceHeader)
        {
            // An empty id short-circuits to null without opening a scope.
            if (ticketId == Guid.Empty)
                return null;

            TicketDTO ticketDTO = null;

            // The result is captured in a local so it can be returned after the read-only scope is
            // disposed.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var ticket = await _ticketRepository.GetAsync(ticketId, serviceHeader);
                if (ticket != null)
                {
                    ticketDTO = ticket.ProjectedAs<TicketDTO>();
                }
            }

            return ticketDTO;
        }

        /// <summary>
        /// Find Tickets 
        /// </summary>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<List<TicketDTO>> FindTicketsAsync(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // When there are no tickets, this returns null rather than an empty list, so
                // callers must check for null.
                var tickets = await _ticketRepository.GetAllAsync(serviceHeader);
                if (tickets != null && tickets.Any())
                {
                    return tickets.ProjectedAsCollection<TicketDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Find tickets with pagination 
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<PageCollectionInfo<TicketDTO>> FindTicketsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The default specification is paged and ordered by SequentialId, and the false
                // flag is passed through to the repository's paging call.
                ISpecification<Ticket> spec = TicketSpecifications.DefaultSpec();
                var orderBy = new List<string>() { "SequentialId" };

                var collection =
                    await
                        _ticketRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderBy, false,
                            serviceHeader);

                // A null result from the repository is passed on as null. Otherwise the page is
                // projected to DTOs and keeps the repository's total ItemsCount for paging.
                if (collection != null)
                {
                    var pageCollection = collection.PageCollection.ProjectedAsCollection<TicketDTO>();
                    var count = collection.ItemsCount;
                    return new PageCollectionInfo<TicketDTO>() { PageCollection = pageCollection, ItemsCount = count };
                }
                return null;
            }
        }

        /// <summary>
        /// Filters by category, status, a date range and search text through TicketSpecifications.
        /// Apart from that specification, it differs from the unfiltered paged overload only in
        /// passing true as the repository flag.
        /// </summary>
        public async Task<PageCollectionInfo<TicketDTO>> FindTicketsAsync(int category, int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<Ticket> spec = TicketSpecifications.TicketWithCategoryAndStatus(category, status, startDate, endDate, text);
                var orderBy = new List<string>() { "SequentialId" };

                var collection =
                    await
                        _ticketRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, orderBy, true,
                            serviceHeader);

                if (collection != null)
                {
                    var pageCollection = collection.PageCollection.ProjectedAsCollection<TicketDTO>();
                    var count = collection.ItemsCount;
                    return new PageCollectionInfo<TicketDTO>() { PageCollection = pageCollection, ItemsCount = count };
                }
                return null;
            }
        }

        /// <summary>
        /// Updates an existing Ticket
        /// </summary>
        /// <param name="ticketDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<bool> UpdateTicketAsync(TicketDTO ticketDTO, ServiceHeader serviceHeader)
        {
            // Without a DTO or a non-empty Id there is nothing to update, so it reports false.
            if (ticketDTO == null || ticketDTO.Id == Guid.Empty)
                return false;

            // Observation: Because the save operation could be part of larger atomic operation, ambient 
            // dbcontext scope is being created here instead of repositories.
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // A ticket that is not found gives false (see the end of the method), and no save
                // is attempted.
                var ticket = await _ticketRepository.GetAsync(ticketDTO.Id, serviceHeader);
                if (ticket != null)
                {
                    // A fresh entity is built from the DTO, and Merge then applies it onto the
                    // loaded ticket. ReferenceNumber is copied from the stored ticket first, so
                    // the merge keeps the existing number instead of what the fresh entity
                    // carries.
                    var updatedAgent =
                        TicketFactory.CreateTicket(
                        ticketDTO.RelationshipManagerId,
                        ticketDTO.AssignedToId,
                        ticketDTO.ReferenceId,
                        ticketDTO.Category,
                        ticketDTO.Mode,
                        ticketDTO.Status,
                        ticketDTO.Priority,
                        ticketDTO.ReferenceType,
                        ticketDTO.Title,
                        ticketDTO.Description,
                        ticketDTO.Resolution,
                        ticketDTO.SecondaryDescription);
                    updatedAgent.ReferenceNumber = ticket.ReferenceNumber;

                    // This is the same assignment rule as in AddNewTicketAsync: a non-empty
                    // assignee forces Open status, overriding the DTO's status.
                    if (updatedAgent.AssignedToId.HasValue && updatedAgent.AssignedToId.Value != Guid.Empty)
                    {
                        if (updatedAgent.AssignedToId != null)
                            updatedAgent.Status = (byte)TicketStatus.Open;
                    }

                    _ticketRepository.Merge(ticket, updatedAgent, serviceHeader);
                    // Any non-negative count from SaveChangesAsync counts as success, so a save
                    // that changes zero rows still returns true.
                    return (await dbContextScope.SaveChangesAsync(serviceHeader)) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Resolves an existing Ticket
        /// </summary>
        /// <param name="ticketDTO"></param>
        /// <param name="resolveOption"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<bool> ResolveTicketAsync(TicketDTO ticketDTO, int resolveOption, ServiceHeader serviceHeader)
        {
            // Rejects a null DTO or an empty Id with false before opening a scope.
            if (ticketDTO == null || ticketDTO.Id == Guid.Empty)
                return false;

            // Observation: Because the save operation could be part of larger atomic operation, ambient 
            // dbcontext scope is being created here instead of repositories.
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // The loaded ticket is changed in place and tracked by the scope, so no Merge or
                // Add call is needed before saving.
                var ticket = await _ticketRepository.GetAsync(ticketDTO.Id, serviceHeader);
                if (ticket != null)
                {
                    // Accept and Reject both record the DTO's resolution text, the calling user's
                    // name from the service header and the local time. They differ only in the
                    // forced status: Accept sets Resolved and Reject sets ReOpened. Any other
                    // option changes nothing, yet the save still runs and true is returned.
                    switch (resolveOption)
                    {
                        case (int)TicketResolveOption.Accept:
                            ticket.Resolution = ticketDTO.Resolution;
                            ticket.ResolvedBy = serviceHeader.ApplicationUserName;
                            ticket.ResolvedDate = DateTime.Now; 
                            // In the presentation layer, the DTO status value may has been ovewritten. Force solved status.
                            ticket.Status = (byte)TicketStatus.Resolved;

                            break;
                        case (int)TicketResolveOption.Reject:
                            ticket.Resolution = ticketDTO.Resolution;
                            ticket.ResolvedBy = serviceHeader.ApplicationUserName;
                            ticket.ResolvedDate = DateTime.Now; 
                            // In the presentation layer, the DTO status value may has been ovewritten. Force ReOpened status.
                            ticket.Status = (byte)TicketStatus.ReOpened;
                            break;
                    }

                    // As in UpdateTicketAsync, a non-negative save count is reported as true.
                    return (await dbContextScope.SaveChangesAsync(serviceHeader)) >= 0;
                }

                return false;
            }
        }
    }
}
