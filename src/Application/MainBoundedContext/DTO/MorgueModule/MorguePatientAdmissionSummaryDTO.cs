using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    public class MorguePatientAdmissionSummaryDTO
    {

    }
}
