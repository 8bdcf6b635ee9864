/*
 * Wraps the switch's provider list in one object under a providers member.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    public class InterswitchProviderRootDTO
    {
        public List<InterswitchProviderDTO> providers { get; set; }
    }
}
