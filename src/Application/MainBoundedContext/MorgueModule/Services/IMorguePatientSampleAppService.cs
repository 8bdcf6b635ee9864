/*
 * Declares the application-service contract for samples taken from morgue patients. Samples can be
 * added, updated, looked up by id, and paged through by text, either across all patients or for
 * one patient. The contract also covers returning a sample and a per-patient yes/no query,
 * SamplesTakenAsync.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public interface IMorguePatientSampleAppService
    {
        Task<MorguePatientSampleDTO> AddNewMorguePatientSampleAsync(MorguePatientSampleDTO morguePatientSampleDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateMorguePatientSampleAsync(MorguePatientSampleDTO morguePatientSampleDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Takes an int option besides the sample; this contract places no limit on its values.
        /// </summary>
        Task<bool> ReturnMorguePatientSampleAsync(MorguePatientSampleDTO morguePatientSampleDTO, int option, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<MorguePatientSampleDTO>> FindMorguePatientSamplesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<MorguePatientSampleDTO>> FindMorguePatientSamplesAsync(Guid morguePatientId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<MorguePatientSampleDTO> FindMorguePatientSampleAsync(Guid morguePatientSampleId, ServiceHeader serviceHeader);

        Task<bool> SamplesTakenAsync(Guid morguePatientId, ServiceHeader serviceHeader);
    }   
}
