using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class VariableManager
    {
        /// <summary>
        /// Replaces the entry's own variables in the text: $NAME$, $HOST$, $USERNAME$, $DOMAIN$,
        /// $QUICK_CONNECT$, and $PASSWORD$ only when includePassword.
        /// </summary>
        public static string ReplaceVariables(string text, Connection connection, int x, bool includePassword)
        {
            if (string.IsNullOrEmpty(text) || connection == null || !text.Contains('$'))
            {
                return text;
            }
            text = text.Replace("$NAME$", connection.Name)
                       .Replace("$HOST$", connection.HostWithPort)
                       .Replace("$USERNAME$", connection.HostUserName)
                       .Replace("$DOMAIN$", connection.HostDomain)
                       .Replace("$QUICK_CONNECT$", connection.QuickConnectValue);
            return includePassword ? text.Replace("$PASSWORD$", connection.HostPassword) : text;
        }

        /// <summary>
        /// A copy of the entry with the variables of its text fields replaced.
        /// </summary>
        public static Connection ApplyVariables(bool a, bool b, Connection connection, int x, bool c)
        {
            var copy = connection.Clone(true);

            foreach (var property in typeof(Connection).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite))
            {
                var value = (string)property.GetValue(copy);
                if (!string.IsNullOrEmpty(value))
                {
                    property.SetValue(copy, ReplaceVariables(value, connection, x, c));
                }
            }

            return copy;
        }
    }
}
