/*
 * Carries one Case360 record under the source's own upper-case field names, with EdmsUrl and
 * EdmsEnabled alongside them. Only CASEFOLDERID and DOC_NO are numbers; every other source field
 * is a string. No member is validated or derived here.
 */
namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    /// <summary>
    /// A member or group file in Case360 that awaits its member number.
    /// </summary>
    public class Case360MemberFileDTO
    {
        public string ACCTYPE { get; set; }

        public int CASEFOLDERID { get; set; }

        public int DOC_NO { get; set; }

        public string DOC_NOTX { get; set; }

        public string FOSA_ACCOUNTNO { get; set; }

        public string MAPNO { get; set; }

        public string MW_GROUPCODE { get; set; }

        public string MW_IDNO { get; set; }

        public string MW_MEMBERNO { get; set; }

        public string MW_NAME { get; set; }

        public string BRANCH { get; set; }

        public string EdmsUrl { get; set; }

        public bool EdmsEnabled { get; set; }
    }
}
