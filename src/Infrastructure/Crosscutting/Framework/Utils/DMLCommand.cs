/*
 * Data-operation commands with no explicit numbers, so None is 0 and each next member is one
 * higher, up to PostingModeDML at 9; inserting a member shifts every later value.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum DMLCommand
    {
        [Description("None")]
        None,

        [Description("Insert")]
        Insert,

        [Description("Update")]
        Update,

        [Description("Delete")]
        Delete,

        [Description("Create")]
        Create,

        [Description("Add")]
        Add,

        [Description("Modify")]
        Modify,

        [Description("Post")]
        Post,

        [Description("Dequeue")]
        Dequeue,

        [Description("Posting Mode DML")]
        PostingModeDML
    }
}
