/*
 * Inherits every TemporaryAccessControlDTO field unchanged and declares nothing more.
 */
namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class TemporaryAccessControlQueryableDTO : TemporaryAccessControlDTO
    {
    }
}
