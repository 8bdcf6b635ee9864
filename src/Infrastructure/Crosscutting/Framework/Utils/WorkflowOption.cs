/*
 * A single workflow option, Edit, stored in a byte rather than an int.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum WorkflowOption : byte
    {
        Edit = 1,
    }
}
