/*
 * Holds two integer counts for the dashboard: total members and new members.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class DashboardMembershipStatisticsDTO
    {
        public int TotalMembers { get; set; }

        public int NewMembers { get; set; }
    }
}
