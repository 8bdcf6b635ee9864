using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientSampleAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    /// <summary>
    /// <see cref="MorguePatientSample"/> Application Service.
    /// </summary>
    public class MorguePatientSampleAppService : IMorguePatientSampleAppService
    {
        /// <summary>
        /// Every method opens its own scope from this factory, so no context or tracked entity is
        /// shared across calls.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<MorguePatientSample> _morguePatientSampleRepository;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="dbContextScopeFactory"></param>
        /// <param name="morguePatientSampleRepository"></param>
        public MorguePatientSampleAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<MorguePatientSample> morguePatientSampleRepository)
        {
            // Both dependencies are checked here so a missing one fails at construction.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (morguePatientSampleRepository == null)
                throw new ArgumentNullException("morguePatientSampleRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _morguePatientSampleRepository = morguePatientSampleRepository;
        }

        #region IMorguePatientSampleAppService Members

        /// <summary>
        /// Adds a new <see cref="MorguePatientSampleDTO"/> using the information given in the input <paramref name="morguePatientSampleDTO"/>.
        /// If all validation goes None the newly created instance is returned, otherwise a null reference is returned.
        /// </summary>
        /// <param name="morguePatientSampleDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<MorguePatientSampleDTO> AddNewMorguePatientSampleAsync(
            MorguePatientSampleDTO morguePatientSampleDTO, ServiceHeader serviceHeader)
        {
            // Input is validated on a projected binding model first; any error throws before a
            // scope is opened or the entity is built.
            var morguePatientSampleBindingModel = morguePatientSampleDTO.ProjectedAs<MorguePatientSampleBindingModel>();
            morguePatientSampleBindingModel.ValidateAll();

            if (morguePatientSampleBindingModel.HasErrors)
                throw new InvalidOperationException(String.Join(Environment.NewLine,
                    morguePatientSampleBindingModel.ErrorMessages));

            // The add is only committed by the save at the end of this writable scope.
            using (var dbScope = _dbContextScopeFactory.Create())
            {
                var morguePatientSample = MorguePatientSampleFactory.CreateMorguePatientSample(
                    morguePatientSampleDTO.MorguePatientId, morguePatientSampleDTO.MorgueTechnicianId,
                    morguePatientSampleDTO.Description, morguePatientSampleDTO.Remarks);

                _morguePatientSampleRepository.Add(morguePatientSample, serviceHeader);

                // A null result means the save reported no rows written.
                return await dbScope.SaveChangesAsync(serviceHeader) > 0 
                    ? morguePatientSample.ProjectedAs<MorguePatientSampleDTO>() : null;
            }
        }

        /// <summary>
        /// Updates a <see cref="MorguePatientSampleDTO"/> using the information given in the input <paramref name="morguePatientSampleDTO"/>.
        /// If all validation goes None True is returned, otherwise False is returned.
        /// </summary>
        /// <param name="morguePatientSampleDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<bool> UpdateMorguePatientSampleAsync(MorguePatientSampleDTO morguePatientSampleDTO,
            ServiceHeader serviceHeader)
        {
            var mbm = morguePatientSampleDTO.ProjectedAs<MorguePatientSampleBindingModel>();
            mbm.ValidateAll();

            if (mbm.HasErrors)
                throw new InvalidOperationException(String.Join(Environment.NewLine, mbm.ErrorMessages));

            using (var dbScope = _dbContextScopeFactory.Create())
            {
                var morguePatientSample = await _morguePatientSampleRepository.GetAsync(morguePatientSampleDTO.Id, serviceHeader);
                if (morguePatientSample != null)
                {
                    // Only a sample still in status 0 is merged; once it is returned or disposed,
                    // the update is skipped and the method returns false when nothing else
                    // changed.
                    if (morguePatientSample.RecordStatus.Equals((byte)0))
                    {
                        // This instance only carries the new values; Merge copies them onto the
                        // tracked sample.
                        var updated = MorguePatientSampleFactory.CreateMorguePatientSample(morguePatientSampleDTO.MorguePatientId,
                            morguePatientSampleDTO.MorgueTechnicianId, morguePatientSampleDTO.Description, morguePatientSampleDTO.Remarks);

                        _morguePatientSampleRepository.Merge(morguePatientSample, updated, serviceHeader);
                    }
                }

                // This is false when the sample is missing, is no longer in status 0, or the save
                // writes no rows.
                return await dbScope.SaveChangesAsync(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Updates <see cref="MorguePatientSampleDTO"/> record_status to 
        /// TAKEN_BODY_FLUID_SAMPLE_AS_COLLECTED (1) or TAKEN_BLOOD_SAMPLE_FOR_RELATIVES_TESTING (2)
        /// If all validation goes None True is returned, otherwise False is returned.
        /// </summary>
        /// <param name="morguePatientSampleDTO"></param>
        /// <param name="option"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<bool> ReturnMorguePatientSampleAsync(MorguePatientSampleDTO morguePatientSampleDTO, int option, ServiceHeader serviceHeader)
        {
            // A null DTO or an option that is not a defined enum value returns false before any
            // database work.
            if(morguePatientSampleDTO == null || !Enum.IsDefined(typeof(MorguePatientSampleRecordStatusOption), option))
                return false;

            using (var dbScope = _dbContextScopeFactory.Create())
            {
                // The sample is loaded with tracking in a writable scope so the status changes
                // below are saved at the end.
                var morguePatientSample = await _morguePatientSampleRepository.GetAsync(morguePatientSampleDTO.Id, serviceHeader);

                //Check that the sample exists and is still in the taken state
                if (morguePatientSample == null || morguePatientSample.RecordStatus != 0)
                    return false;

                // Option 1 sets status 1 with the returned date and user, and option 2 sets status
                // 2 with the disposed date and user; both copy the additional remarks from the
                // DTO.
                switch((MorguePatientSampleRecordStatusOption)option){
                    case MorguePatientSampleRecordStatusOption.TAKEN_BODY_FLUID_SAMPLE_AS_COLLECTED:
                        //Mark as Returned
                        morguePatientSample.RecordStatus = (byte)1;
                        morguePatientSample.AdditionalRemarks = morguePatientSampleDTO.AdditionalRemarks;
                        // Local server time is stored, not UTC.
                        morguePatientSample.ReturnedDate = DateTime.Now;
                        // The user recorded is the one in the service header, not a value from the
                        // DTO.
                        morguePatientSample.ReturnedBy = serviceHeader.ApplicationUserName;
                        break;
                    case MorguePatientSampleRecordStatusOption.TAKEN_BLOOD_SAMPLE_FOR_RELATIVES_TESTING:
                        //Mark as Disposed
                        morguePatientSample.RecordStatus = (byte)2;
                        morguePatientSample.AdditionalRemarks = morguePatientSampleDTO.AdditionalRemarks;
                        morguePatientSample.DisposedDate = DateTime.Now;
                        morguePatientSample.DisposedBy = serviceHeader.ApplicationUserName;
                        break;
                }

                // This save is synchronous, and because the test is >= 0 the method returns true
                // even when zero rows are written.
                return dbScope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Find an <see cref="PageCollectionInfo{T}"/> of <see cref="MorguePatientSampleDTO"/> elements on the server using the specified options.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<PageCollectionInfo<MorguePatientSampleDTO>> FindMorguePatientSamplesAsync(string text,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Blank search text uses the default specification instead of a text filter.
                var mspec = string.IsNullOrWhiteSpace(text) ? MorguePatientSampleSpecifications.DefaultSpec()
                    : MorguePatientSampleSpecifications.MorguePatientSampleFullText(text);

                // The sort key is passed by name, so it must match the property name.
                var sortOrders = new List<string> { "SequentialId" };

                return await _morguePatientSampleRepository.AllMatchingPagedAsync<MorguePatientSampleDTO>(
                    mspec, pageIndex, pageSize, sortOrders, true, serviceHeader, new Expression<Func<MorguePatientSample, object>>[] { });
            }
        }

        /// <summary>
        /// Find an <see cref="PageCollectionInfo{T}"/> of <see cref="MorguePatientSampleDTO"/> elements on the server using the specified options.
        /// </summary>
        /// <param name="morguePatientId"></param>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<PageCollectionInfo<MorguePatientSampleDTO>> FindMorguePatientSamplesAsync(
            Guid morguePatientId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Blank text goes to the full text specification as it is, without the default
                // fallback used by the overload without a patient id.
                var mspec = MorguePatientSampleSpecifications.MorguePatientSampleFullText(morguePatientId, text);

                var sortOrders = new List<string> { "SequentialId" };

                return await _morguePatientSampleRepository.AllMatchingPagedAsync<MorguePatientSampleDTO>(
                    mspec, pageIndex, pageSize, sortOrders, true, serviceHeader, new Expression<Func<MorguePatientSample, object>>[] { });
            }
        }

        /// <summary>
        /// Finds a <see cref="MorguePatientSampleDTO"/> given its <paramref name="morguePatientSampleId"/>.
        /// </summary>
        /// <param name="morguePatientSampleId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<MorguePatientSampleDTO> FindMorguePatientSampleAsync(Guid morguePatientSampleId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The repository projects straight to the DTO inside the read-only scope.
                return await _morguePatientSampleRepository.GetAsync<MorguePatientSampleDTO>(morguePatientSampleId, serviceHeader);
            }
        }

        /// <summary>
        /// Find if <see cref="MorguePatientSample"/> has samples taken
        /// given the specified options.
        /// </summary>
        /// <param name="morguePatientId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public async Task<bool> SamplesTakenAsync(Guid morguePatientId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Which samples count as taken is decided by this specification, not by this
                // method.
                var mspec = MorguePatientSampleSpecifications.TakenSamples(morguePatientId);

                var result = await _morguePatientSampleRepository.AllMatchingAsync(mspec, serviceHeader, 
                    new Expression<Func<MorguePatientSample, object>>[] { });

                // A null result is treated as no samples, so the method returns false instead of
                // throwing.
                if (result != null && result.Any())
                    return true;
                return false;
            }
        }

        #endregion
    }
}
