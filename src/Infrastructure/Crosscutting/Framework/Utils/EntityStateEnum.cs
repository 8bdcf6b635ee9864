/*
 * Only member PendingCreation is 0, the type's default, with no Description.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum EntityStateEnum
    {
        PendingCreation = 0,
    }
}
