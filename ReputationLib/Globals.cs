using System;
using System.Configuration;

namespace ReputationLib
{
    /// <summary>
    /// The member and database the library works on; the app copies them from RepSettings.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Static, so a value set here stays for the rest of the process; a member the site does
        /// not list, such as 99 in the scraper tests, makes the scrape fail with a 404.
        /// </summary>
        public static int UserID { get; set; }
        public static string ConnectionString { get; set; }
        /// <summary>
        /// When set, GetData rewrites the stored total as the sum of the categories, e.g. XP 10 and
        /// CC 5 replace a stored 99 with 15, and that value stays after the flag is cleared.
        /// </summary>
        public static bool AdjustExistingDbTotals { get; set; }
    }

    /// <summary>
    /// User-scoped settings, saved between runs of the app.
    /// </summary>
    public sealed class RepSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that settings reads and writes from several threads
        /// go through a lock.
        /// </summary>
        static readonly RepSettings m_default = (RepSettings)Synchronized(new RepSettings());

        public static RepSettings Default
        {
            get { return m_default; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int UserID
        {
            get { return (int)this["UserID"]; }
            set { this["UserID"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Data Source=Reputation.db")]
        public string ConnectionString
        {
            get { return (string)this["ConnectionString"]; }
            set { this["ConnectionString"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LeaderName
        {
            get { return (string)this["LeaderName"]; }
            set { this["LeaderName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int LeaderPoints
        {
            get { return (int)this["LeaderPoints"]; }
            set { this["LeaderPoints"] = value; }
        }

        /// <summary>
        /// This default is DateTime.MinValue, which stands for no leader date saved yet.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0001-01-01")]
        public DateTime LeaderDate
        {
            get { return (DateTime)this["LeaderDate"]; }
            set { this["LeaderDate"] = value; }
        }

        /// <summary>
        /// The address of the points site, ending in a slash.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://localhost:8080/")]
        public string SiteUrl
        {
            get { return (string)this["SiteUrl"]; }
            set { this["SiteUrl"] = value; }
        }
    }
}
