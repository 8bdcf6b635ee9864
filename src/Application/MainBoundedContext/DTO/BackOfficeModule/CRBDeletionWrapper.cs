/*
 * Has no members; it is the element type of DeletionInformation.
 */
namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class CRBDeletionWrapper
    {
    }
}
