using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class VariableManager
    {
        public static string ReplaceVariables(string text, Connection connection, int x, bool includePassword)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// A copy of the entry with the variables of its text fields replaced.
        /// </summary>
        public static Connection ApplyVariables(bool a, bool b, Connection connection, int x, bool c)
        {
            var copy = (Connection)SerializationManager.LoadObjectFromString(SerializationManager.SaveObjectToString(connection), typeof(Connection));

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
