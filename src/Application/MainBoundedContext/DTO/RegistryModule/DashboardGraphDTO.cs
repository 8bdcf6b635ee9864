using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class DashboardGraphDTO
    {

    }
}
