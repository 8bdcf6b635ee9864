/*
 * Reads one page of member document records from the EnVision SQL database through a stored
 * procedure. The service checks the Enabled flag on each call and opens a connection from the
 * configured connection string name. It expects the procedure to return the page rows first and a
 * single total count second, and wraps both in a PageCollectionInfo. The page items are then
 * passed to the EDMS proxy service before the result is returned.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Application.MainBoundedContext.ThirdPartyModule;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ThirdPartyModule;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Logging;
using Application.Seedwork;
using System.Collections.Generic;
using System.ServiceModel.Description;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Extensions;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    public class EnVisionAppService : IEnVisionAppService
    {
        #region Fields

        private readonly IEdmsProxyService _edmsProxyService;
        private readonly IEnVisionConfigOptions _enVisionConfigOptions;
        private readonly IConfigurationService _configurationService;
        private readonly ILogger _logger;

        #endregion

        #region Constructors

        public EnVisionAppService(
            IEdmsProxyService edmsProxyService,
            IEnVisionConfigOptions enVisionConfigOptions,
            IConfigurationService configurationService,
            ILogger logger
            )
        {
            // Every dependency is required, so a null argument fails at construction rather than
            // at first use.
            if (edmsProxyService == null) throw new ArgumentNullException("edmsProxyService");
            if (enVisionConfigOptions == null) throw new ArgumentNullException("enVisionConfigOptions");
            if (configurationService == null) throw new ArgumentNullException("configurationService");
            if (logger == null) throw new ArgumentNullException("logger");
            _edmsProxyService = edmsProxyService;
            _enVisionConfigOptions = enVisionConfigOptions;
            _configurationService = configurationService;
            _logger = logger;
        }

        #endregion

        #region IEnVisionAppService Members

        /// <summary>
        /// Gets a page of member documents from the EnVision database
        /// </summary>
        /// <returns>Paged collection of EnVisionMemberFileDTO</returns>
        public PageCollectionInfo<EnVisionMemberFileDTO> FindEnVisionMemberFiles(
            string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // Remains null when EnVision is disabled, so callers get null rather than an empty
            // page.
            PageCollectionInfo<EnVisionMemberFileDTO> pagedResult = null;

            EnVisionSettingsCollection enVisionSettings = _enVisionConfigOptions.GetEnVisionSettingsItems();
            if (enVisionSettings.Enabled == 1)
            {
                // The connection, command and reader are each disposed by their using blocks, even
                // when reading throws.
                using (var conn = new SqlConnection(_configurationService.GetConnectionString(enVisionSettings.ConnectionStringName)))
                {
                    conn.Open();
                    int totalCount = 0;
                    List<EnVisionMemberFileDTO> pageCollection = new List<EnVisionMemberFileDTO>();
                    using (var command = new SqlCommand("EXEC sp_GetPaginatedEnVisionDocuments @PageNumber, @PageSize", conn))
                    {
                        // Turns the caller's zero-based index into the procedure's PageNumber, so
                        // pageIndex 0 requests PageNumber 1 and pageIndex 2 requests PageNumber 3.
                        pageIndex += 1;

                        // Add parameters
                        command.Parameters.Add("@PageNumber", SqlDbType.Int).Value = pageIndex;
                        command.Parameters.Add("@PageSize", SqlDbType.Int).Value = pageSize;

                        using (var reader = command.ExecuteReader())
                        {
                            // Retrieve data for the first result set
                            while (reader.Read())
                            {
                                // Columns are read by position, so the procedure's first result
                                // set must return these seven fields in this order as string
                                // columns. A database null becomes an empty string rather than
                                // null.
                                pageCollection.Add(new EnVisionMemberFileDTO()
                                {
                                    DocumentTreeId = reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
                                    DocumentId = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                                    OriginalFileName = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
                                    ParentDocumentId = reader.IsDBNull(3) ? string.Empty : reader.GetString(3),
                                    DocumentDefinitionId = reader.IsDBNull(4) ? string.Empty : reader.GetString(4),
                                    DocumentType = reader.IsDBNull(5) ? string.Empty : reader.GetString(5),
                                    IdNumber = reader.IsDBNull(6) ? string.Empty : reader.GetString(6)
                                });
                            }


                            // Move to the next result set (the total count)
                            reader.NextResult();

                            // The second result set should hold one integer, the total number of
                            // documents across all pages. If it has no row or holds a null,
                            // ItemsCount stays 0.
                            if (reader.Read())
                                totalCount = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);

                        }
                    }

                    // ItemsCount carries the overall total from the procedure, not the number of
                    // rows in this page, so a caller can work out how many pages there are.
                    pagedResult = new PageCollectionInfo<EnVisionMemberFileDTO>()
                    {
                        PageCollection = pageCollection,
                        ItemsCount = totalCount
                    };
                    
                    // Update Edms Url
                    _edmsProxyService.BuildEdmsUrl(serviceHeader, pagedResult.PageCollection.ExtendedToArray<EnVisionMemberFileDTO>());
                }
            }
            return pagedResult;
        }
        #endregion
    }
}
