/*
 * Creates, updates, queries and removes bed records, and switches a bed between occupied and
 * vacant. Every method opens its own database context scope from the injected factory. Reads use a
 * read-only scope and pass a specification to the repository, asking for BedDTO results either as
 * a full list or as a page ordered by SequentialId. Writes stage repository changes inside a
 * writable scope and then make one save call. Each write reports success only when that save
 * returns a positive count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Domain.MainBoundedContext.MorgueModule.Aggregates.BedAgg;
using Domain.MainBoundedContext.MorgueModule.Aggregates.RoomAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;

namespace Application.MainBoundedContext.MorgueModule.Services
{
   public class BedAppService : IBedAppService
   {
      #region Members

      /// <summary>
      /// A fresh scope is created from this factory on every call, and no scope is kept between
      /// calls.
      /// </summary>
      private readonly IDbContextScopeFactory _dbContextScopeFactory;
      /// <summary>
      /// Repository for Bed aggregates; the write methods stage Add, Merge and Remove calls on it
      /// and then save the enclosing scope.
      /// </summary>
      private readonly IRepository<Bed> _bedRepository;

      #endregion

      public BedAppService(IDbContextScopeFactory dbContextScopeFactory,
                           IRepository<Bed> bedRepository)
      {

         // Both dependencies are required, so a null argument makes construction fail at once
         // instead of failing on first use.
         if (dbContextScopeFactory == null)
            throw new ArgumentNullException("dbContextScopeFactory");
         if (bedRepository == null)
            throw new ArgumentNullException("bedRepository");

         this._dbContextScopeFactory = dbContextScopeFactory;
         this._bedRepository = bedRepository;
      }

      /// <summary>
      /// UpdateBedsAsync
      /// </summary>
      /// <param name="bedDTOs"></param>
      /// <param name="serviceHeader"></param>
      /// <returns> boolean</returns>
      public async Task<bool> UpdateBedsAsync(List<BedDTO> bedDTOs, ServiceHeader serviceHeader)
      {
         // One writable scope covers the whole batch, so new and changed beds are all saved by the
         // single call at the end.
         using (var dbContextScope = _dbContextScopeFactory.Create())
         {
            if (bedDTOs.Any())
            {
               foreach (var bedDTO in bedDTOs)
               {
                  // An empty Id marks a bed that does not exist yet, and any other Id is treated
                  // as an update to a stored bed.
                  if (bedDTO.Id == Guid.Empty)
                  {
                     // The factory takes only room and description. The DTO's lock and occupancy
                     // flags are applied afterwards by calling one method of each pair, so both
                     // states are set explicitly either way.
                     var newBed = BedFactory.CreateBed(bedDTO.RoomId, bedDTO.Description);

                     if (bedDTO.IsLocked)
                     {
                        newBed.Lock();
                     }
                     else {
                        newBed.UnLock();
                     }

                     if (bedDTO.IsOccupied)
                     {
                        newBed.Occupy();
                     }
                     else {
                        newBed.Vacate();
                     }
                     _bedRepository.Add(newBed, serviceHeader);
                  }
                  else
                  {
                     // An Id that matches no stored bed is skipped without error, so a batch can
                     // persist fewer beds than it was given.
                     var bed = await _bedRepository.GetAsync(bedDTO.Id, serviceHeader);
                     if (bed != null)
                     {
                        // The loaded bed is not edited directly. A second bed is built from the
                        // DTO in the same way as for an insert, and Merge receives the stored bed
                        // together with it.
                        var updatedBed = BedFactory.CreateBed(bedDTO.RoomId, bedDTO.Description);

                        if (bedDTO.IsLocked)
                        {
                           updatedBed.Lock();
                        }
                        else
                        {
                           updatedBed.UnLock();
                        }

                        if (bedDTO.IsOccupied)
                        {
                           updatedBed.Occupy();
                        }
                        else
                        {
                           updatedBed.Vacate();
                        }
                        _bedRepository.Merge(bed, updatedBed, serviceHeader);
                     }
                  }
               }
            }
            // The result is true only when the save returns a count above zero; a batch whose Ids
            // all miss stages no change.
            return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
         }
      }
      /// <summary>
      /// FindBedsAsync
      /// </summary>
      /// <param name="serviceHeader"></param>
      /// <returns>List<Bed></returns>
      public async Task<List<BedDTO>> FindBedsAsync(ServiceHeader serviceHeader)
      {
         // A read-only scope is used because nothing is modified, and the generic argument asks
         // the repository for BedDTO results.
         using (_dbContextScopeFactory.CreateReadOnly())
         {
            var specification = BedSpecifications.DefaultSpec();
            return await _bedRepository.AllMatchingAsync<BedDTO>(specification, serviceHeader);
         }
      }
      /// <summary>
      /// FindBedsAsync
      /// </summary>
      /// <param name="roomId"></param>
      /// <param name="serviceHeader"></param>
      /// <returns>List<Bed></returns>
      public async Task<List<BedDTO>> FindBedsAsync(Guid roomId, ServiceHeader serviceHeader)
      {
         using (_dbContextScopeFactory.CreateReadOnly())
         {
            var specification = BedSpecifications.WithRoomId(roomId);
            return await _bedRepository.AllMatchingAsync<BedDTO>(specification, serviceHeader);
         }
      }
      /// <summary>
      /// FindBedsAsync
      /// </summary>
      /// <param name="roomId"></param>
      /// <param name="text"></param>
      /// <param name="pageIndex"></param>
      /// <param name="pageSize"></param>
      /// <param name="serviceHeader"></param>
      /// <returns>PageCollectionInfo<Bed></returns>
      public async Task<PageCollectionInfo<BedDTO>> FindBedsAsync(Guid roomId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
      {
         using (_dbContextScopeFactory.CreateReadOnly())
         {
            // Filters by room and search text. pageIndex and pageSize are passed through as given,
            // with no bounds check here.
            var specification = BedSpecifications.FullText(roomId, text);
            // Pages are ordered by SequentialId, which is the same column used by every paged
            // query in this service.
            var MyOrderByList = new List<string> { "SequentialId" };
            return await _bedRepository.AllMatchingPagedAsync<BedDTO>(specification, pageIndex, pageSize, MyOrderByList, true, serviceHeader);
         }
      }
      /// <summary>
      /// FindValidBedsAsync
      /// </summary>
      /// <param name="roomId"></param>
      /// <param name="text"></param>
      /// <param name="pageIndex"></param>
      /// <param name="pageSize"></param>
      /// <param name="serviceHeader"></param>
      /// <returns>PageCollectionInfo<Bed></returns>
      public async Task<PageCollectionInfo<BedDTO>> FindValidBedsAsync(Guid roomId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
      {
         using (_dbContextScopeFactory.CreateReadOnly())
         {
            // Uses the same paging and ordering as the room search, but the filter comes from the
            // ValidBed specification for the given room and text.
            var specification = BedSpecifications.ValidBed(roomId, text);
            var MyOrderByList = new List<string> { "SequentialId" };
            return await _bedRepository.AllMatchingPagedAsync<BedDTO>(specification, pageIndex, pageSize, MyOrderByList, true, serviceHeader);
         }
      }
      /// <summary>
      /// FindBedsAsync
      /// </summary>
      /// <param name="text"></param>
      /// <param name="pageIndex"></param>
      /// <param name="pageSize"></param>
      /// <param name="serviceHeader"></param>
      /// <returns>PageCollectionInfo<Bed></returns>
      public async Task<PageCollectionInfo<BedDTO>> FindBedsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
      {
         using (_dbContextScopeFactory.CreateReadOnly())
         {
            // Text-only search that is not limited to one room.
            var specification = BedSpecifications.FullText(text);
            var MyOrderByList = new List<string> { "SequentialId" };
            return await _bedRepository.AllMatchingPagedAsync<BedDTO>(specification, pageIndex, pageSize, MyOrderByList, true, serviceHeader);
         }
      }
      /// <summary>
      ///FindBedAsync
      /// </summary>
      /// <param name="bedId"></param>
      /// <param name="serviceHeader"></param>
      /// <returns>Bed</returns>
      public async Task<BedDTO> FindBedAsync(Guid bedId, ServiceHeader serviceHeader)
      {
         using (_dbContextScopeFactory.CreateReadOnly())
         {
            // Returns whatever the repository yields for an unknown Id; nothing here turns a miss
            // into an error.
            return await _bedRepository.GetAsync<BedDTO>(bedId, serviceHeader);
         }
      }
      /// <summary>
      /// RemoveBedAsync
      /// </summary>
      /// <param name="bedDTOs"></param>
      /// <param name="serviceHeader"></param>
      /// <returns>bool</returns>
      public async Task<bool> RemoveBedAsync(List<BedDTO> bedDTOs, ServiceHeader serviceHeader)
      {
         // All removals share one scope and one save, so the listed beds are deleted by a single
         // save call.
         using (var dbContextScope = _dbContextScopeFactory.Create())
         {
            foreach (var bedDTO in bedDTOs)
            {
               // Entries with an empty Id, or with an Id that matches no bed, are skipped
               // silently.
               if (bedDTO.Id != Guid.Empty)
               {
                  var bed = await _bedRepository.GetAsync(bedDTO.Id, serviceHeader);
                  if (bed != null)
                  {
                     _bedRepository.Remove(bed, serviceHeader);
                  }
               }
            }
            return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
         }
      }
      /// <summary>
      /// RemoveBedAsync
      /// </summary>
      /// <param name="bedId"></param>
      /// <param name="serviceHeader"></param>
      /// <returns>bool</returns>
      public async Task<bool> RemoveBedAsync(Guid bedId, ServiceHeader serviceHeader)
      {
         using (var dbContextScope = _dbContextScopeFactory.Create())
         {
            // An empty Id skips the lookup, but the scope is still saved before the method
            // returns.
            if (bedId != Guid.Empty)
            {
               var bed = await _bedRepository.GetAsync(bedId, serviceHeader);
               if (bed != null)
               {
                  _bedRepository.Remove(bed, serviceHeader);
               }
            }
            
            return await dbContextScope.SaveChangesAsync(serviceHeader) > 0;
         }
      }
      /// <summary>
      /// MarkBedOccupiedAsync
      /// </summary>
      /// <param name="bedId"></param>
      /// <param name="serviceHeader"></param>
      /// <returns>bool</returns>
      public async Task<bool> MarkBedOccupiedAsync(Guid bedId, ServiceHeader serviceHeader)
      {
         // Starts as false, so an empty Id or an unknown bed both report failure without a save.
         var returnVal = false;
         // The empty-Id check runs before any scope is created, so no database work happens for
         // it.
         if(bedId == Guid.Empty)
         {
            return returnVal;
         }
         using (var dbContextScope = _dbContextScopeFactory.Create())
         {
            var bed = await _bedRepository.GetAsync(bedId, serviceHeader);
            if (bed != null)
            {
               // Occupy is called only on a vacant bed. For a bed that is already occupied nothing
               // is changed before the save, so the result is whatever the save reports for an
               // unchanged bed.
               if (!bed.IsOccupied)
               {
                  bed.Occupy();
               }
               // This save is synchronous even though the method is async; only the lookup above
               // is awaited.
               returnVal =  dbContextScope.SaveChanges(serviceHeader) > 0;

            }
         }
         return returnVal;
      }
      /// <summary>
      /// MarkBedVacatedAsync
      /// </summary>
      /// <param name="bedId"></param>
      /// <param name="serviceHeader"></param>
      /// <returns>bool</returns>
      public async Task<bool> MarkBedVacatedAsync(Guid bedId, ServiceHeader serviceHeader)
      {
         var returnVal = false;
         if (bedId == Guid.Empty)
         {
            return returnVal;
         }
         using (var dbContextScope = _dbContextScopeFactory.Create())
         {
            var bed = await _bedRepository.GetAsync(bedId, serviceHeader);
            if (bed != null)
            {
               // Mirrors the occupy path: Vacate runs only when the bed is currently occupied, and
               // an unknown bed leaves returnVal false with no save.
               if (bed.IsOccupied)
               {
                  bed.Vacate();
               }
               returnVal = dbContextScope.SaveChanges(serviceHeader) > 0;
            }
         }
         return returnVal;
      }
   }
}
