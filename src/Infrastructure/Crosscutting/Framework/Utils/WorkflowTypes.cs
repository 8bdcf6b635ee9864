/*
 * A single workflow type, goods received notes, valued one.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum WorkflowTypes
    {
        GoodsReceivedNotes = 1,
    }
}
