/*
 * Manages room records the same way: DTO validation, entity creation through the factory including
 * a room type, a saved writable scope for adds and updates, and read-only scopes for queries. Both
 * writes set the lock state on the new entity before it reaches the repository. Lookups return
 * DTOs straight from the repository: all rooms, a page under a default specification, a page
 * filtered by room type and text, or one room by id.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.MorgueModule;
using Domain.MainBoundedContext.MorgueModule.Aggregates.RoomAgg;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public class RoomAppService : IRoomAppService
    {
        #region Instance Variables

        private readonly Valrezo.EntityFramework.Interfaces.IDbContextScopeFactory _dbContextScopeFactory;
        private readonly Domain.Seedwork.IRepository<Room> _roomRepository;

        #endregion Instance Variables

        #region Constructors

        /// <summary>
        /// A null dependency throws ArgumentNullException naming the parameter, before any field is
        /// assigned.
        /// </summary>
        public RoomAppService(Valrezo.EntityFramework.Interfaces.IDbContextScopeFactory dbContextScopeFactory, Domain.Seedwork.IRepository<Room> roomRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (roomRepository == null)
                throw new ArgumentNullException("roomRepository");
            _dbContextScopeFactory = dbContextScopeFactory;

            _roomRepository = roomRepository;
        }

        #endregion Constructors

        #region IRoomAppService Members

        public async Task<RoomDTO> AddNewRoomAsync(RoomDTO roomDTO, ServiceHeader serviceHeader)
        {
            // Input is checked before a scope is created; every validation message goes into one
            // InvalidOperationException, separated by newlines.
            var projection = roomDTO.ProjectedAs<RoomBindingModel>();
            projection.ValidateAll();
            if (projection.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, projection.ErrorMessages));

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Unlike the transaction type factory, this one also takes the room type from the
                // DTO.
                var room = RoomFactory.CreateRoom(
                    funeralHomeId: roomDTO.FuneralHomeId,
                    chartOfAccountId: roomDTO.ChartOfAccountId,
                    description: roomDTO.Description,
                    type: roomDTO.Type);

                if (roomDTO.IsLocked)
                    room.Lock();
                else
                    room.UnLock();

                _roomRepository.Add(room, serviceHeader);

                // The DTO returned below is projected from the entity after the save completes.
                await dbContextScope.SaveChangesAsync(serviceHeader);

                return room.ProjectedAs<RoomDTO>();
            }
        }

        public async Task<bool> UpdateRoomAsync(RoomDTO roomDTO, ServiceHeader serviceHeader)
        {
            var projection = roomDTO.ProjectedAs<RoomBindingModel>();
            projection.ValidateAll();
            if (projection.HasErrors)
                throw new InvalidOperationException(string.Join(Environment.NewLine, projection.ErrorMessages));

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // When no room matches the Id, nothing is saved and the method returns false.
                var roomInDb = await _roomRepository.GetAsync(roomDTO.Id, serviceHeader);
                if (roomInDb != null)
                {
                    // This entity only carries the DTO's values into Merge with the stored room;
                    // it is not added to the repository.
                    var room = RoomFactory.CreateRoom(
                        funeralHomeId: roomDTO.FuneralHomeId,
                        chartOfAccountId: roomDTO.ChartOfAccountId,
                        description: roomDTO.Description,
                        type: roomDTO.Type);

                    if (roomDTO.IsLocked)
                        room.Lock();
                    else
                        room.UnLock();

                    _roomRepository.Merge(roomInDb, room, serviceHeader);

                    // A save that reports zero changes returns false even though the room exists.
                    return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
                }
                else
                    return false;
            }
        }
        public async Task<List<RoomDTO>> FindRoomsAsync(ServiceHeader serviceHeader)
        {
            // Returning inside the using block keeps the read-only scope open until the awaited
            // query has finished.
            using (_dbContextScopeFactory.CreateReadOnly())
                return await _roomRepository.GetAllAsync<RoomDTO>(serviceHeader);
        }

        public async Task<PageCollectionInfo<RoomDTO>> FindRoomsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RoomSpecifications.DefaultSpec();
                var sortedBy = new List<string>() { "SequentialId" };
                return await _roomRepository.AllMatchingPagedAsync<RoomDTO>(spec, pageIndex, pageSize, sortedBy, true, serviceHeader);
            }
        }

        /// <summary>
        /// The room type and search text go into one specification, and the results are paged with
        /// the same SequentialId sort as the default overload.
        /// </summary>
        public async Task<PageCollectionInfo<RoomDTO>> FindRoomsAsync(int roomType, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = RoomSpecifications.RoomType(roomType, text);
                var sortedBy = new List<string>() { "SequentialId" };
                return await _roomRepository.AllMatchingPagedAsync<RoomDTO>(spec, pageIndex, pageSize, sortedBy, true, serviceHeader);
            }
        }

        public async Task<RoomDTO> FindRoomAsync(Guid roomId, ServiceHeader serviceHeader)
        {
            // Both the id lookup and the projection to RoomDTO are left to the repository's
            // generic GetAsync.
            using (_dbContextScopeFactory.CreateReadOnly())
                return await _roomRepository.GetAsync<RoomDTO>(roomId, serviceHeader);
        }

        #endregion IRoomAppService Members
    }
}
