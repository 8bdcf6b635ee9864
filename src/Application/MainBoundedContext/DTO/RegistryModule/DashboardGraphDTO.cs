/*
 * Pairs one text label with one integer value for a dashboard graph.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class DashboardGraphDTO
    {
        public string Label { get; set; }

        public int Value { get; set; }
    }
}
