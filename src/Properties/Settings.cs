/*
 * Eight user-scoped string settings kept in one shared instance; ApplicationSettingsBase stores
 * them per user and reads each by the key given in its indexer.
 */
using System.Configuration;

namespace CefGtaLauncher.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so several threads can read and set values through
        /// Default.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// An unset value reads as empty, not null; each indexer key must match its property's
        /// name, or ApplicationSettingsBase throws on access.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string fivemlokasyon { get { return (string)this["fivemlokasyon"]; } set { this["fivemlokasyon"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string gtalokasyon { get { return (string)this["gtalokasyon"]; } set { this["gtalokasyon"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string steamloc { get { return (string)this["steamloc"]; } set { this["steamloc"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string redmlokasyon { get { return (string)this["redmlokasyon"]; } set { this["redmlokasyon"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string rdr2lokasyon { get { return (string)this["rdr2lokasyon"]; } set { this["rdr2lokasyon"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string txtsteamid { get { return (string)this["txtsteamid"]; } set { this["txtsteamid"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string steamimage { get { return (string)this["steamimage"]; } set { this["steamimage"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string steamname { get { return (string)this["steamname"]; } set { this["steamname"] = value; } }
    }
}
