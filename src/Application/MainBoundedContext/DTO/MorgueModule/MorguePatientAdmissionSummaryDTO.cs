/*
 * Pairs a date with the number of admissions counted for it.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorguePatientAdmissionSummaryDTO
    {
        public DateTime Date { get; set; }

        public int Admissions { get; set; }
    }
}
