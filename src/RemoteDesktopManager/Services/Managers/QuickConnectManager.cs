/*
 * Opens ad-hoc connections from a host name typed by the user and keeps a most-recent-first
 * history of those hosts in the options. QuickConnect builds a connection from a fixed protocol
 * code or from a template or given connection. It then copies host, credentials, gateway, port and
 * tab title from the parameter, opens the connection, and finally calls Add. Add persists the
 * options on each accepted call.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Services.Managers
{
    public static class QuickConnectManager
    {
        /// <summary>
        /// Add the hostname to the quickConnect history
        /// </summary>
        /// <param name="host">the host</param>
        public static void Add(string host)
        {
            // Null, empty and whitespace-only hosts are ignored. A host with surrounding spaces is
            // stored untrimmed.
            if (string.IsNullOrEmpty(StringUtils.NullToEmpty(host).Trim()))
            {
                return;
            }

            // A maximum below 1 turns history off entirely; nothing is changed or saved.
            if (OptionManager.Options.QuickConnectMaxItem < 1)
            {
                return;
            }

            // Removing before inserting at index 0 moves a repeated host to the top instead of
            // keeping a second copy.
            OptionManager.Options.QuickConnect.Remove(host);
            OptionManager.Options.QuickConnect.Insert(0, host);

            // The list is capped at twice the configured maximum. For example, a maximum of 10
            // trims the oldest entries until at most 20 remain.
            while (OptionManager.Options.QuickConnect.Count > OptionManager.Options.QuickConnectMaxItem * 2)
            {
                OptionManager.Options.QuickConnect.RemoveAt(OptionManager.Options.QuickConnect.Count - 1);
            }

            OptionManager.SaveOptions(false);
        }

        /// <summary>
        /// Open a connection from the QuickConnect
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static bool QuickConnect(QuickConnectParameter parameter)
        {
            if (parameter == null)
            {
                return false;
            }

            Business.Connection sessionToInsert;
            OpenConnectionMode openConnectionMode = parameter.ConnectionMode;

            // The five codes map to built-in connection types. Any other value is treated as a
            // template name or falls back to the supplied connection.
            switch (parameter.QuickConnectType)
            {
                case "RDP":
                    sessionToInsert = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.RDPConfigured, true);
                    break;

                case "ARD":
                    sessionToInsert = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.ARD, true);
                    break;

                case "VNC":
                    sessionToInsert = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.VNC, true);
                    break;

                case "WEB":
                    sessionToInsert = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.Web, true);

                    if (!parameter.HostName.ToUpper().StartsWith("HTTP"))
                    {
                        parameter.HostName = "http://" + parameter.HostName;
                    }

                    break;

                case "SSH":
                    sessionToInsert = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.SSHShell, true);
                    break;

                default:
                    // A supplied connection takes priority over the template lookup, and either
                    // path forces Normal mode regardless of the requested mode.
                    sessionToInsert = parameter.Connection ?? TemplateManager.CreateFromTemplate(parameter.QuickConnectType, true, ConnectionType.RDPConfigured);
                    openConnectionMode = OpenConnectionMode.Normal; // we don't want to open the user specified connection directly.
                    break;
            }

            // A null here comes only from the template lookup or a null connection, hence the
            // template error message.
            if (sessionToInsert == null)
            {
                UIService.ShowErrorMessage(MsgResources.UnableToFindTheSelectedTemplate, false);
                return false;
            }

            // If the host or, for web connections, the URL already contains the $QUICK_CONNECT$
            // placeholder, the host is left alone so the placeholder survives. The typed value is
            // still kept in QuickConnectValue.
            if (!StringUtils.NullToEmpty(sessionToInsert.HostWithPort).Contains("$QUICK_CONNECT$"))
            {
                if (!(sessionToInsert.ConnectionType == ConnectionType.Web && StringUtils.NullToEmpty(sessionToInsert.WebBrowserUrl).Contains("$QUICK_CONNECT$")))
                {
                    sessionToInsert.HostWithPort = parameter.HostName;
                }
            }

            sessionToInsert.QuickConnectValue = parameter.HostName;

            if (!string.IsNullOrEmpty(OptionManager.Options.QuickConnectPrefix))
            {
                sessionToInsert.Name = OptionManager.Options.QuickConnectPrefix + parameter.HostName;
            }
            else
            {
                sessionToInsert.Name = parameter.HostName;
            }

            // A credential ID takes precedence: when it is set, the domain, user name and password
            // in the parameter are ignored. Otherwise each of those is applied only if it is
            // non-empty.
            if (!string.IsNullOrEmpty(parameter.CredentialID))
            {
                sessionToInsert.CredentialConnectionID = parameter.CredentialID;

                if (!string.IsNullOrEmpty(parameter.DynamicCredentialID))
                {
                    sessionToInsert.CredentialDynamicValue = parameter.DynamicCredentialID;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(parameter.Domain))
                {
                    sessionToInsert.HostDomain = parameter.Domain;
                }

                if (!string.IsNullOrEmpty(parameter.UserName))
                {
                    sessionToInsert.HostUserName = parameter.UserName;
                }

                if (!StringUtils.IsNullOrEmpty(parameter.Password))
                {
                    sessionToInsert.HostPassword = StringUtils.FromSecureString(parameter.Password);
                }
            }

            // A gateway name switches the connection to its own gateway settings, using the
            // gateway only when a direct connection fails.
            if (!string.IsNullOrEmpty(parameter.RDGateway))
            {
                sessionToInsert.RDP.GatewayHostname = parameter.RDGateway;
                sessionToInsert.RDP.GatewayProfileUsageMethod = RDPGatewayProfileUsageMethod.SpecificSettings;
                sessionToInsert.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.UseRDGIfDirectFails;
            }

            // Zero or negative ports keep whatever port the created connection already has.
            if (parameter.Port > 0)
            {
                sessionToInsert.HostPort = parameter.Port;
            }

            if (!string.IsNullOrEmpty(parameter.TabTitle))
            {
                sessionToInsert.TabTitle = parameter.TabTitle;
            }

            // open the connection
            ConnectionManager.OpenConnection(sessionToInsert, openConnectionMode);

            // History is recorded only after the open call, and only on this success path.
            Add(parameter.HostName);
            return true;
        }
    }
}
