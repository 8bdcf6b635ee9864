namespace Application.MainBoundedContext.DTO.ThirdPartyModule
{
    /// <summary>
    /// A member file in Alfresco that awaits its member number.
    /// </summary>
    public class AlfrescoMemberFileDTO
    {
        public string MW_IDNO { get; set; }

        public string MW_MEMBERNO { get; set; }

        public string MW_NAME { get; set; }

        public string EdmsUrl { get; set; }

        public bool EdmsEnabled { get; set; }
    }
}
