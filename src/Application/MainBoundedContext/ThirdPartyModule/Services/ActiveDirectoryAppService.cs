/*
 * Talks to an LDAP directory through System.DirectoryServices for two jobs: checking a password by
 * binding as the user, and listing user accounts as DTOs for a searchable, paged list. Both
 * methods read the directory settings item on every call and do nothing unless Enabled is exactly
 * 1. Both resolve the LDAP path from a named connection string. Listing loads every user object in
 * one search and normalizes login and email for each entry. It then filters, sorts and pages the
 * whole list in memory using ActiveDirectoryPrincipalSpecifications.
 */
using System;
using Application.MainBoundedContext.ThirdPartyModule;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.ThirdPartyModule;
using System.DirectoryServices;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Configuration;
using System.Linq;
using System.Collections.Generic;
using Application.MainBoundedContext.ThirdPartyModule.Extensions;

namespace Application.MainBoundedContext.ThirdPartyModule.Services
{
    public class ActiveDirectoryAppService : IActiveDirectoryAppService
    {
        private readonly IActiveDirectoryConfigOptions _activeDirectoryConfigOptions;
        private readonly IConfigurationService _configurationService;

        public ActiveDirectoryAppService(
            IActiveDirectoryConfigOptions activeDirectoryConfigOptions, IConfigurationService configurationService)
        {
            // Both dependencies are required, so a null argument fails at construction rather than
            // at the first call.
            if (activeDirectoryConfigOptions == null) throw new ArgumentNullException("activeDirectoryConfigOptions");
            if (configurationService == null) throw new ArgumentNullException("configurationService");
            _activeDirectoryConfigOptions = activeDirectoryConfigOptions;
            _configurationService = configurationService;
        }

        #region IActiveDirectoryAppService Members

        public bool AuthenticateUser(string username, string password, ServiceHeader serviceHeader)
        {
            bool isAuthenticatedUser = false;

            ActiveDirectorySettingsCollection activeDirectorySettings = _activeDirectoryConfigOptions.GetActiveDirectorySettingsItems();
            // A null or empty password returns false before any directory call is made, and so
            // does a disabled configuration.
            if (activeDirectorySettings.Enabled == 1 && !string.IsNullOrEmpty(password))
            {
                // Get the connection string
                string ldapPath = _configurationService.GetConnectionString(activeDirectorySettings.ConnectionStringName);

                // The bind account is built as domain backslash username, so Domain "CORP" and
                // username "jdoe" bind as CORP\jdoe.
                DirectoryEntry root = new DirectoryEntry(ldapPath, activeDirectorySettings.Domain + "\\" + username, password);
                DirectorySearcher dirSearcher = new DirectorySearcher(root);
                // The result rests only on the search under these credentials returning an entry;
                // nothing about the found entry is checked.
                isAuthenticatedUser = dirSearcher.FindOne() != null;
            }

            return isAuthenticatedUser;
        }
        public PageCollectionInfo<ActiveDirectoryPrincipalDTO> FindActiveDirectoryPrincipals(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // Stays null when the directory is disabled, so callers receive null rather than an
            // empty page.
            PageCollectionInfo<ActiveDirectoryPrincipalDTO> pagedResult = null;

            ActiveDirectorySettingsCollection activeDirectorySettings = _activeDirectoryConfigOptions.GetActiveDirectorySettingsItems();
            if(activeDirectorySettings.Enabled == 1)
            {
                // Get the connection string
                string ldapPath = _configurationService.GetConnectionString(activeDirectorySettings.ConnectionStringName);
                // When UseCurrentDomainContext is 1, the search binds to the running process's own
                // domain root and ignores the connection string. Otherwise it uses the configured
                // path with the service account from the per-header settings, which are fetched
                // again for each property read.
                DirectoryEntry filteredDirectoryEntry = _activeDirectoryConfigOptions.GetActiveDirectorySettings(serviceHeader).UseCurrentDomainContext == 1
                    ? new DirectoryEntry(GetCurrentDomainPath())
                    : new DirectoryEntry(ldapPath, _activeDirectoryConfigOptions.GetActiveDirectorySettings(serviceHeader).Username, _activeDirectoryConfigOptions.GetActiveDirectorySettings(serviceHeader).Password);

                var userSearcher = BuildUserSearcher(filteredDirectoryEntry);
                // Matches every person-class user object under the root. The caller's text is not
                // sent to the directory, so all users are loaded on each call.
                userSearcher.Filter = "(&(objectCategory=User)(objectClass=person))";
                var list= new List<ActiveDirectoryPrincipalDTO>();

                using (SearchResultCollection src = userSearcher.FindAll())
                foreach (SearchResult item in src)
                {

                    var user = new ActiveDirectoryPrincipalDTO()
                    {
                        FullName = item.GetPropertyValue("name"),
                        EmailAddress = item.GetPropertyValue("mail"),
                        FirstName = item.GetPropertyValue("givenname"),
                        LastName = item.GetPropertyValue("sn"),
                        LoginName = item.GetPropertyValue("userPrincipalName"),
                        DistinguishedName = item.GetPropertyValue("distinguishedName")
                    };

                    if(!string.IsNullOrWhiteSpace(user.LoginName))
                    {
                        int atIndex = user.LoginName.IndexOf('@');
                        if(atIndex != -1)
                        {
                            if (string.IsNullOrWhiteSpace(user.EmailAddress))
                            {
                                user.EmailAddress = user.LoginName;
                            }
                            user.LoginName = user.LoginName.Substring(0, atIndex);
                        }
                    }

                    list.Add(user);
                }

                var orderByList = new List<string>()
                {
                    "FullName"
                };
                // Filtering by text, ordering by FullName and taking the requested page all run
                // here on the in-memory list, after the full directory scan has finished.
                pagedResult = list.AsQueryable().AllMatchingPaged(ActiveDirectoryPrincipalSpecifications.DefaultSpec(text), pageIndex, pageSize, orderByList, true);
            }

            return pagedResult;
        }

        #endregion

        #region Private Methods

        private string GetCurrentDomainPath()
        {
            DirectoryEntry rootDSE = new DirectoryEntry("LDAP://RootDSE");
            return "LDAP://" + rootDSE.Properties["defaultNamingContext"][0].ToString();
        }

        private DirectorySearcher BuildUserSearcher(DirectoryEntry directoryEntry)
        {
            // Only the six attributes read in the DTO mapping are requested. A new field mapped
            // there must also be added here, or the search results will not carry it.
            var userSearcher = new DirectorySearcher(directoryEntry);
            userSearcher.PropertiesToLoad.Add("name");
            userSearcher.PropertiesToLoad.Add("mail");
            userSearcher.PropertiesToLoad.Add("givenname");
            userSearcher.PropertiesToLoad.Add("sn");
            userSearcher.PropertiesToLoad.Add("userPrincipalName");
            userSearcher.PropertiesToLoad.Add("distinguishedName");
            return userSearcher;
        }

        #endregion
    }
}
