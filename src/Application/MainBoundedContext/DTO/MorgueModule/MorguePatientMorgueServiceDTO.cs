/*
 * Links a morgue service to a patient with a per-patient multiplier, and hands out the service
 * stamped with that multiplier.
 */
using System;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorguePatientMorgueServiceDTO
    {
        private MorgueServiceDTO _morgueService;

        public Guid Id { get; set; }

        public Guid MorguePatientId { get; set; }

        public Guid MorgueServiceId { get; set; }

        public decimal Multiplier { get; set; }

        /// <summary>
        /// The service, carrying this patient's multiplier.
        /// </summary>
        public MorgueServiceDTO MorgueService
        {
            // Each read copies Multiplier onto the held MorgueServiceDTO, changing that object for
            // anyone else who holds it. A change to Multiplier shows on the next read, and a null
            // service comes back as null.
            get
            {
                if (_morgueService != null)
                    _morgueService.Multiplier = Multiplier;

                return _morgueService;
            }
            set { _morgueService = value; }
        }
    }
}
