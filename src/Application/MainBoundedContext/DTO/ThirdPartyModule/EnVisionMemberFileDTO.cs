/*
 * Holds one enVision document's identifiers, file name, type and IdNumber, all as strings. It
 * carries the same EdmsUrl and EdmsEnabled pair that the Case360 file, withdrawal notification and
 * batch entry DTOs also carry.
 */
namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    /// <summary>
    /// A document filed in enVision.
    /// </summary>
    public class EnVisionMemberFileDTO
    {
        public string DocumentTreeId { get; set; }

        public string DocumentId { get; set; }

        public string OriginalFileName { get; set; }

        public string ParentDocumentId { get; set; }

        public string DocumentDefinitionId { get; set; }

        public string DocumentType { get; set; }

        public string IdNumber { get; set; }

        public string EdmsUrl { get; set; }

        public bool EdmsEnabled { get; set; }
    }
}
