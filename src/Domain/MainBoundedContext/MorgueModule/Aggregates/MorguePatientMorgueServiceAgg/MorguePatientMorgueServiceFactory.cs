/*
 * Creates a patient-to-service link from the two ids and the multiplier, then assigns it a new
 * identity. The multiplier is stored exactly as passed, with no range check.
 */
using System;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientMorgueServiceAgg
{
    public static class MorguePatientMorgueServiceFactory
    {
        public static MorguePatientMorgueService CreateMorguePatientMorgueService(Guid morguePatientId, Guid morgueServiceId, decimal multiplier)
        {
            var morguePatientMorgueService = new MorguePatientMorgueService { MorguePatientId = morguePatientId, MorgueServiceId = morgueServiceId, Multiplier = multiplier };

            morguePatientMorgueService.GenerateNewIdentity();

            return morguePatientMorgueService;
        }
    }
}
