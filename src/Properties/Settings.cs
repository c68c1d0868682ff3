/*
 * Keeps the user-scoped WebSocket server address, servidor, in one shared Default instance wrapped
 * by Synchronized, so several threads can use it. Reads and writes go through the base class's
 * indexer by the setting's name.
 */
using System.Configuration;

namespace AlveNor.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Dirección WebSocket del servidor; conectarWebsocket la lee en cada intento.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("ws://localhost:8080/")]
        public string servidor
        {
            get { return (string)this["servidor"]; }
            set { this["servidor"] = value; }
        }
    }
}
