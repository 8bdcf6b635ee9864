/*
 * Connects the application to an external document store's database and file share, and only acts
 * when the settings collection's Enabled value equals 1. One method pages through member and group
 * folders that still lack a member number and name, returning one page plus the total count and
 * passing the rows to the EDMS proxy to build URLs. Two update methods write an assigned value
 * back into the member or group table by identity number. The upload method turns ID, photo and
 * signature images into PNG files, names them from a configured format string and copies them to a
 * hot folder share under impersonated credentials.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.ThirdPartyModule;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Logging;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    /// <summary>
    /// <see cref="ICase360AppService"/> Implementation
    /// </summary>
    public class Case360AppService : ICase360AppService
    {
        #region Fields

        private readonly IEdmsProxyService _edmsProxyService;
        /// <summary>
        /// Supplies the settings read at the start of each public method: Enabled flag, connection
        /// string name, host, hot folder, domain credentials and file naming pattern.
        /// </summary>
        private readonly ICase360ConfigOptions _case360ConfigOptions;
        private readonly IConfigurationService _configurationService;
        private readonly ILogger _logger;

        #endregion

        #region Constructors

        /// <summary>
        /// Rejects any null dependency up front, so the methods below use the fields without null
        /// checks.
        /// </summary>
        public Case360AppService(IEdmsProxyService edmsProxyService, ICase360ConfigOptions case360ConfigOptions, IConfigurationService configurationService, ILogger logger)
        {
            if (edmsProxyService == null)
            {
                throw new ArgumentNullException(nameof(edmsProxyService));
            }

            if (case360ConfigOptions == null)
            {
                throw new ArgumentNullException(nameof(case360ConfigOptions));
            }

            if (configurationService == null)
            {
                throw new ArgumentNullException(nameof(configurationService));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            _edmsProxyService = edmsProxyService;
            _case360ConfigOptions = case360ConfigOptions;
            _configurationService = configurationService;
            _logger = logger;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Takes a zero-based pageIndex and returns null rather than an empty page when the
        /// settings are disabled.
        /// </summary>
        public PageCollectionInfo<Case360MemberFileDTO> FindPendingCase360MemberFiles(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            PageCollectionInfo<Case360MemberFileDTO> pageCollection = null;

            Case360SettingsCollection case360SettingsCollection = _case360ConfigOptions.GetCase360SettingsItems();
            if (case360SettingsCollection.Enabled == 1)
            {
                // The connection string is looked up by the name held in the settings, and the
                // using block closes the connection after both result sets are read.
                using (SqlConnection transactionConnection = new SqlConnection(_configurationService.GetConnectionString(case360SettingsCollection.ConnectionStringName)))
                {
                    transactionConnection.Open();

                    int tally = 0;
                    List<Case360MemberFileDTO> queueItems = new List<Case360MemberFileDTO>();

                    // Returns two result sets from one round trip. The first is the union of
                    // pending member and group rows, each tagged INDIVIDUAL or GROUP, ordered by
                    // CASEFOLDERID and paged with OFFSET/FETCH. The second adds the pending counts
                    // from both tables. For example, with PageSize 20 and PageNumber 3 the query
                    // skips 40 rows and returns rows 41 to 60.
                    string sqlStatement = "SELECT 'INDIVIDUAL' ACCTYPE, [APP_STATUS],[CASEFOLDERID],[DOC_NO],[DOC_NOTX],[FOSA_ACCOUNTNO],[MAPNO],[MW_GROUPCODE],[MW_IDNO],[MW_MEMBERNO],[MW_NAME],[BRANCH] FROM [dbo].[CF_MEMBERFILE] WHERE [MW_MEMBERNO] IS NULL AND [MW_NAME] IS NULL UNION SELECT 'GROUP' ACCTYPE, [APP_STATUS],[CASEFOLDERID],[DOC_NO],[DOC_NOTX],[FOSA_ACCOUNTNO],[MAPNO],[MW_GROUPCODE],[MW_IDNO],[MW_MEMBERNO],[MW_NAME],[BRANCH] FROM [dbo].[CF_GROUPFILE] WHERE [MW_MEMBERNO] IS NULL AND [MW_NAME] IS NULL ORDER BY [CASEFOLDERID] OFFSET @PageSize * (@PageNumber - 1) ROWS FETCH NEXT @PageSize ROWS ONLY; SELECT SUM(Tally) T FROM (" +
                                           "      SELECT COUNT(*) Tally " +
                                           "    FROM [dbo].[CF_MEMBERFILE] " +
                                           "    WHERE [MW_MEMBERNO] IS NULL AND [MW_NAME] IS NULL " +
                                           "    UNION ALL " +
                                           "    SELECT COUNT(*) Tally " +
                                           "    FROM [dbo].[CF_GROUPFILE] " +
                                           "    WHERE [MW_MEMBERNO] IS NULL AND [MW_NAME] IS NULL" +
                                           " ) H;";
                    using (SqlCommand sqlCommand = new SqlCommand(sqlStatement, transactionConnection))
                    {
                        // Converts the zero-based index to the one-based page number that the
                        // OFFSET formula expects; an index of 0 gives offset 0.
                        pageIndex += 1;

                        sqlCommand.Parameters.Add("@PageNumber", SqlDbType.Int).Value = pageIndex;
                        sqlCommand.Parameters.Add("@PageSize", SqlDbType.Int).Value = pageSize;

                        using (SqlDataReader dataReader = sqlCommand.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                // The reader ordinals follow the SELECT list. CASEFOLDERID is read
                                // as a decimal and cast to int. A null numeric column becomes -1
                                // and a null text column becomes an empty string.
                                queueItems.Add(new Case360MemberFileDTO()
                                {
                                    ACCTYPE = dataReader.IsDBNull(0) ? string.Empty : dataReader.GetString(0),
                                    CASEFOLDERID = dataReader.IsDBNull(2) ? -1 : (int)dataReader.GetDecimal(2),
                                    DOC_NO = dataReader.IsDBNull(3) ? -1 : dataReader.GetInt32(3),
                                    DOC_NOTX = dataReader.IsDBNull(4) ? string.Empty : dataReader.GetString(4),
                                    FOSA_ACCOUNTNO = dataReader.IsDBNull(5) ? string.Empty : dataReader.GetString(5),
                                    MAPNO = dataReader.IsDBNull(6) ? string.Empty : dataReader.GetString(6),
                                    MW_GROUPCODE = dataReader.IsDBNull(7) ? string.Empty : dataReader.GetString(7),
                                    MW_IDNO = dataReader.IsDBNull(8) ? string.Empty : dataReader.GetString(8),
                                    MW_MEMBERNO = dataReader.IsDBNull(9) ? string.Empty : dataReader.GetString(9),
                                    MW_NAME = dataReader.IsDBNull(10) ? string.Empty : dataReader.GetString(10),
                                    BRANCH = dataReader.IsDBNull(11) ? string.Empty : dataReader.GetString(11)
                                });
                            }

                            // Moves to the count result set; if it yields no row, tally stays 0.
                            dataReader.NextResult();
                            if (dataReader.Read())
                            {
                                tally = dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0);
                            }
                        }
                    }

                    // ItemsCount is the total across both tables, not the number of rows on this
                    // page.
                    pageCollection = new PageCollectionInfo<Case360MemberFileDTO>()
                    {
                        PageCollection = queueItems,
                        ItemsCount = tally
                    };

                    // Passes this page's DTOs to the EDMS proxy before the page is returned, so
                    // only the fetched rows are processed.
                    _edmsProxyService.BuildEdmsUrl(serviceHeader, pageCollection.PageCollection.ExtendedToArray());
                }
            }

            return pageCollection;
        }
        
        /// <summary>
        /// Returns true only if at least one CF_MEMBERFILE row changed. A disabled setting, a blank
        /// identifier or no matching MW_IDNO all give false. Every row sharing the identifier is
        /// updated.
        /// </summary>
        public bool UpdateMemberNumber(string originIdentifier, string formattedMemberNumber, ServiceHeader serviceHeader)
        {
            bool isProcessed = false;

            Case360SettingsCollection case360SettingsCollection = _case360ConfigOptions.GetCase360SettingsItems();
            if (case360SettingsCollection.Enabled == 1 && !string.IsNullOrWhiteSpace(originIdentifier))
            {
                using (SqlConnection transactionConnection = new SqlConnection(_configurationService.GetConnectionString(case360SettingsCollection.ConnectionStringName)))
                {
                    transactionConnection.Open();

                    string sqlStatement = "UPDATE [dbo].[CF_MEMBERFILE] SET [MW_MEMBERNO] = @MemberNumber WHERE [MW_IDNO] = @OriginIdentifier";
                    using (SqlCommand sqlCommand = new SqlCommand(sqlStatement, transactionConnection))
                    {
                        sqlCommand.Parameters.Add("@OriginIdentifier", SqlDbType.NVarChar).Value = originIdentifier;
                        sqlCommand.Parameters.Add("@MemberNumber", SqlDbType.NVarChar).Value = formattedMemberNumber;
                        
                        // ExecuteNonQuery returns the number of affected rows, which becomes the
                        // success flag.
                        isProcessed = sqlCommand.ExecuteNonQuery() > 0;
                    }
                }
            }

            return isProcessed;
        }

        /// <summary>
        /// Works like UpdateMemberNumber but targets CF_GROUPFILE and writes the
        /// formattedMemberNumber argument into MW_GROUPCODE.
        /// </summary>
        public bool UpdateGroupCode(string originIdentifier, string formattedMemberNumber, ServiceHeader serviceHeader)
        {
            bool isProcessed = false;

            Case360SettingsCollection case360SettingsCollection = _case360ConfigOptions.GetCase360SettingsItems();
            if (case360SettingsCollection.Enabled == 1 && !string.IsNullOrWhiteSpace(originIdentifier))
            {
                using (SqlConnection transactionConnection = new SqlConnection(_configurationService.GetConnectionString(case360SettingsCollection.ConnectionStringName)))
                {
                    transactionConnection.Open();

                    string sqlStatement = "UPDATE [dbo].[CF_GROUPFILE] SET [MW_GROUPCODE] = @MemberNumber WHERE [MW_IDNO] = @OriginIdentifier";
                    using (SqlCommand sqlCommand = new SqlCommand(sqlStatement, transactionConnection))
                    {
                        sqlCommand.Parameters.Add("@OriginIdentifier", SqlDbType.NVarChar).Value = originIdentifier;
                        sqlCommand.Parameters.Add("@MemberNumber", SqlDbType.NVarChar).Value = formattedMemberNumber;

                        isProcessed = sqlCommand.ExecuteNonQuery() > 0;
                    }
                }
            }

            return isProcessed;
        }

        /// <summary>
        /// Uploads only the FrontID, BackID, Photo and Signature media types; any other type
        /// returns false without error. Exceptions are logged and reported as false instead of
        /// being thrown.
        /// </summary>
        public bool UploadFile(MediaDTO mediaDTO, string fileName, ServiceHeader serviceHeader)
        {
            try
            {
                bool isProcessed = false;

                if (mediaDTO == null || string.IsNullOrWhiteSpace(fileName))
                {
                    return isProcessed;
                }

                Case360SettingsCollection case360SettingsCollection = _case360ConfigOptions.GetCase360SettingsItems();
                if (case360SettingsCollection.Enabled != 1)
                {
                    return isProcessed;
                }

                // The source extension decides whether a PNG conversion is needed.
                string sourceFileExtension = Path.GetExtension(fileName);
                string newTiffFile = fileName;

                bool useTempFile = false;

                // The In call checks the document type against the four image types handled below.
                if ((mediaDTO.FileDocumentType).In((int)MediaType.FrontID, (int)MediaType.BackID, (int)MediaType.Photo, (int)MediaType.Signature))
                {
                    //Convert the file to png before upload
                    newTiffFile = Path.ChangeExtension(fileName, ".png");
                    // A file that is already PNG (compared case-insensitively) is copied as is.
                    // Any other file, for example scan.jpg, is re-encoded to scan.png beside the
                    // source and marked for deletion after the copy.
                    if (!sourceFileExtension.Equals(".png", StringComparison.OrdinalIgnoreCase))
                    {
                        // Disposing the image releases its lock on the source file before the copy
                        // runs.
                        using (Image imageFile = Image.FromFile(fileName))
                        {
                            imageFile.Save(newTiffFile, ImageFormat.Png);
                        }
                        useTempFile = true;
                    }

                    string newTiffName = string.Empty;
                    // The target name is the configured pattern formatted with FileNarration and
                    // the enum name, plus .png. With a pattern of "{0}_{1}" and narration 123, a
                    // photo is named 123_Photo.png.
                    switch ((MediaType)mediaDTO.FileDocumentType)
                    {
                        case MediaType.FrontID:
                            newTiffName = string.Format(case360SettingsCollection.HotFolderFileNameConvention, mediaDTO.FileNarration, MediaType.FrontID.ToString()) + ".png";
                            break;
                        case MediaType.BackID:
                            newTiffName = string.Format(case360SettingsCollection.HotFolderFileNameConvention, mediaDTO.FileNarration, MediaType.BackID.ToString()) + ".png";
                            break;
                        case MediaType.Photo:
                            newTiffName = string.Format(case360SettingsCollection.HotFolderFileNameConvention, mediaDTO.FileNarration, MediaType.Photo.ToString()) + ".png";
                            break;
                        case MediaType.Signature:
                            newTiffName = string.Format(case360SettingsCollection.HotFolderFileNameConvention, mediaDTO.FileNarration, MediaType.Signature.ToString()) + ".png";
                            break;
                    }

                    // Builds a UNC path of the form \\Host\HotFolder\name from the settings.
                    string destinationFile = @"\\" + case360SettingsCollection.Host + @"\" + case360SettingsCollection.HotFolder + @"\" + newTiffName;
                    // The impersonation covers only the copy. Overwrite is true, so a file of the
                    // same name in the hot folder is replaced.
                    using (new NetworkUserImpersonation(case360SettingsCollection.Host, case360SettingsCollection.DomainUsername, case360SettingsCollection.DomainPassword))
                    {
                        File.Copy(newTiffFile, destinationFile, true);
                    }

                    isProcessed = true;

                    // Cleanup temp files...
                    if (useTempFile && File.Exists(newTiffFile))
                    {
                        // Deletes only the converted PNG; the caller's original file stays in
                        // place.
                        File.Delete(newTiffFile);
                    }
                }

                return isProcessed;
            }
            catch (Exception exception)
            {
                // The full exception message goes to the log, and the caller sees only false.
                _logger.LogError(exception.GetFullMessage());
                return false;
            }
        }

        #endregion
    }
}
