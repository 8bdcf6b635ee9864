/*
 * Addition (0, the default) and Deduction (1), with no Description attributes.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum EmployeeLeaveHistoryAdjustmentType
    {
        Addition = 0,
        Deduction = 1,
    }
}
