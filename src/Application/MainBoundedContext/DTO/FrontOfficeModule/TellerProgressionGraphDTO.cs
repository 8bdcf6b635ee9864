using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class TellerProgressionGraphDTO
    {

    }
}
