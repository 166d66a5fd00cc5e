using System;
using System.Collections.Generic;
using System.IO;
using ReputationLib;
using Xunit;

// Globals and RepSettings are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReputationLib.Tests
{
    /// <summary>
    /// Points Globals at a new database file for each test, as member 1.
    /// </summary>
    public abstract class DbTest : IDisposable
    {
        protected DbTest()
        {
            Globals.ConnectionString = "Data Source=" + m_dbFile;
            Globals.UserID = 1;
            Globals.AdjustExistingDbTotals = false;
        }

        readonly string m_dbFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        public virtual void Dispose()
        {
            Globals.AdjustExistingDbTotals = false;
            File.Delete(m_dbFile);
        }

        /// <summary>
        /// The items of one reading: category and value pairs, all taken at the same time.
        /// </summary>
        protected static List<RepItem> Reading(int userID, DateTime time, params (RepCategory category, int value)[] values)
        {
            List<RepItem> items = new List<RepItem>();
            foreach (var (category, value) in values)
                items.Add(new RepItem() { CPUserID = userID, TimeScraped = time, Category = category, Value = value });
            return items;
        }
    }
}
