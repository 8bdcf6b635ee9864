/*
 * A single permission code, leave application, valued one.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum SysPermissionType
    {
        LeaveApplication = 1,
    }
}
