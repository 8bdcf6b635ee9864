/*
 * Builds a designation DTO filter that matches every item unless search text is given, in which
 * case it keeps only descriptions containing that text.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;
using Application.MainBoundedContext.DTO.HumanResourcesModule;

using Infrastructure.Crosscutting.Framework.Utils;

using Infrastructure.Crosscutting.Framework.Extensions;



namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
	public static class DesignationDTOSpecifications
    {


		
        public static Specification<DesignationDTO> DefaultSpec(string text)
        {
            // Null, empty or whitespace text leaves this match-all base unchanged.
            Specification<DesignationDTO> spec = new TrueSpecification<DesignationDTO>();
            if (!string.IsNullOrWhiteSpace(text))
            {
                // Case is ignored, so "eng" matches "Senior Engineer".
                DirectSpecification<DesignationDTO> filterSpecification =
                    new DirectSpecification<DesignationDTO>(c => c.Description.Contains(text, StringComparison.OrdinalIgnoreCase));

                spec &= filterSpecification;
            }
            return spec;
        }
       
    }
}
