/*
 * Stores a piece of binary content together with its content type.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.MediaAgg
{
    public class Media : Entity
    {
        public string ContentType { get; set; }

        public byte[] Content { get; set; }
    }
}
