using Application.Seedwork.Assemblers;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.DesignationAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO.HumanResourcesModule;

namespace Application.MainBoundedContext.HumanResourcesModule.Services
{
	public partial class DesignationDTOAssembler: IAssembler<Designation,DesignationDTO>
    {

		#region Helpers


		#endregion
    }
}
