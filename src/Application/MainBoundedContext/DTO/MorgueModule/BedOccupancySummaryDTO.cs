/*
 * Holds total, occupied and vacant bed counts with a decimal occupancy rate. Each value is set by
 * whatever fills it.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class BedOccupancySummaryDTO
    {
        public int TotalBeds { get; set; }

        public int OccupiedBeds { get; set; }

        public int VacantBeds { get; set; }

        public decimal OccupancyRate { get; set; }
    }
}
