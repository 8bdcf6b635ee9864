using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.LoanOriginationsModule
{
    public class CreditDashboardStatisticsDTO
    {

    }
}
