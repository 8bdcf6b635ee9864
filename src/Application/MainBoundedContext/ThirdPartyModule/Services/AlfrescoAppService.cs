/*
 * Exposes Alfresco member-file operations for the application layer, built on an EDMS proxy and
 * Alfresco configuration options supplied through the constructor. Each operation first reads the
 * Enabled value from the configuration's settings items.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ThirdPartyModule;
using System;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    public class AlfrescoAppService : IAlfrescoAppService
    {
        private readonly IEdmsProxyService _edmsProxyService;
        private readonly IAlfrescoConfigOptions _alfrescoConfigOptions;

        /// <summary>
        /// Both dependencies are required; a null for either throws ArgumentNullException naming
        /// that parameter, so the fields are never null once an instance exists.
        /// </summary>
        public AlfrescoAppService(IEdmsProxyService edmsProxyService,IAlfrescoConfigOptions alfrescoConfigOptions)
        {
            if (edmsProxyService == null)
            {
                throw new ArgumentNullException("edmsProxyService");
            }
            if (alfrescoConfigOptions == null)
            {
                throw new ArgumentNullException("alfrescoConfigOptions");
            }

            _edmsProxyService = edmsProxyService;
            _alfrescoConfigOptions = alfrescoConfigOptions;
        }

        /// <returns>Tipo PageCollectionInfo<AlfrescoMemberFileDTO></returns>
        public PageCollectionInfo<AlfrescoMemberFileDTO> FindPendingAlfrescoMemberFiles(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            var enabledEdmsModule = _alfrescoConfigOptions.GetAlfrescoSettingsItems().Enabled;
            return null;
        }

        public bool UpdateMemberNumber(string originIdentifier, string formattedMemberNumber, ServiceHeader serviceHeader)
        {
            var result = false;
            var enabledEdmsModule = _alfrescoConfigOptions.GetAlfrescoSettingsItems().Enabled;
            // Enabled is compared with 1, so only that exact value counts as enabled; 0 or any
            // other number skips the branch and result stays false.
            if (enabledEdmsModule == 1)
            {
                // A null, empty or whitespace-only identifier skips the inner block, for example "
                // " fails this check.
                if (!string.IsNullOrWhiteSpace(originIdentifier))
                {
                }
            }
            return result;
        }

        public bool UpdateGroupCode(string originIdentifier, string formattedMemberNumber, ServiceHeader serviceHeader)
        {
            var result = false;
            var enabledEdmsModule = _alfrescoConfigOptions.GetAlfrescoSettingsItems().Enabled;
            // Uses the same gate as UpdateMemberNumber: the module must report Enabled as 1 before
            // the identifier is checked.
            if (enabledEdmsModule == 1)
            {
                if (!string.IsNullOrWhiteSpace(originIdentifier))
                {
                }
            }
            return result;
        }
    }
}
