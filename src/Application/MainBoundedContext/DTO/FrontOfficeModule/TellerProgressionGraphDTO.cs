/*
 * Holds one point of a graph: a Date with an Amount and a Count.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class TellerProgressionGraphDTO
    {
        public DateTime Date { get; set; }

        public decimal Amount { get; set; }

        public int Count { get; set; }
    }
}
