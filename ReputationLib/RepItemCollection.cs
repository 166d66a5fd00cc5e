using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace ReputationLib
{
    /// <summary>
    /// The readings of Globals.UserID in TimeScraped order, and the database that holds them.
    /// </summary>
    public class RepItemCollection : List<RepItem>
    {
        #region Database
        /// <summary>
        /// Reloads the member's readings. With Globals.AdjustExistingDbTotals set, each reading's
        /// stored pts_All is first set to the sum of that reading's categories.
        /// </summary>
        public void GetData()
        {
            Clear();
            using (SqliteConnection connection = Open())
            {
                if (Globals.AdjustExistingDbTotals)
                    using (SqliteCommand command = NewCommand(connection,
                        "UPDATE Reputation SET Value = (SELECT SUM(r.Value) FROM Reputation r WHERE r.CPUserID = Reputation.CPUserID" +
                        " AND r.TimeScraped = Reputation.TimeScraped AND r.Category <> $p1) WHERE CPUserID = $p0 AND Category = $p1",
                        Globals.UserID, (int)RepCategory.pts_All))
                        command.ExecuteNonQuery();

                using (SqliteCommand command = NewCommand(connection,
                    "SELECT Category, Value, TimeScraped FROM Reputation WHERE CPUserID = $p0 ORDER BY TimeScraped, Category", Globals.UserID))
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        Add(new RepItem()
                        {
                            Category = (RepCategory)reader.GetInt32(0),
                            Value = reader.GetInt32(1),
                            CPUserID = Globals.UserID,
                            TimeScraped = reader.GetDateTime(2)
                        });
            }
            CalcChangedValues();
        }

        /// <summary>
        /// Stores the items of one reading, all with the same TimeScraped, in the database and at
        /// the end of this list.
        /// </summary>
        public void AddReading(List<RepItem> reading)
        {
            using (SqliteConnection connection = Open())
            using (SqliteTransaction transaction = connection.BeginTransaction())
            {
                foreach (RepItem item in reading)
                    using (SqliteCommand command = NewCommand(connection,
                        "INSERT INTO Reputation (CPUserID, Category, Value, TimeScraped) VALUES ($p0, $p1, $p2, $p3)",
                        item.CPUserID, (int)item.Category, item.Value, item.TimeScraped))
                    {
                        command.Transaction = transaction;
                        command.ExecuteNonQuery();
                    }
                transaction.Commit();
            }
            AddRange(reading);
        }

        static SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection(Globals.ConnectionString);
            connection.Open();
            using (SqliteCommand command = NewCommand(connection,
                "CREATE TABLE IF NOT EXISTS Reputation (CPUserID INTEGER NOT NULL, Category INTEGER NOT NULL, Value INTEGER NOT NULL, TimeScraped TEXT NOT NULL)"))
                command.ExecuteNonQuery();
            return connection;
        }

        /// <summary>
        /// A command whose values are bound as the parameters $p0, $p1 and so on.
        /// </summary>
        static SqliteCommand NewCommand(SqliteConnection connection, string sql, params object[] values)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("$p" + i, values[i]);
            return command;
        }
        #endregion

        #region Calculations
        /// <summary>
        /// Per category, ChangeValue is the Value less the Value of the reading before; 0 for the
        /// first reading.
        /// </summary>
        public void CalcChangedValues()
        {
            Dictionary<RepCategory, int> previous = new Dictionary<RepCategory, int>();
            foreach (RepItem item in this)
            {
                int before;
                item.ChangeValue = previous.TryGetValue(item.Category, out before) ? item.Value - before : 0;
                previous[item.Category] = item.Value;
            }
        }

        /// <summary>
        /// The newest Value of the category, 0 when there is none.
        /// </summary>
        public int GetLatestPointValue(RepCategory category)
        {
            RepItem latest = this.LastOrDefault(item => item.Category == category);
            return latest == null ? 0 : latest.Value;
        }

        /// <summary>
        /// The points a day from the oldest reading of the category to the newest, rounded up; 0
        /// when they are less than a day apart.
        /// </summary>
        public int GetDailyAverage(RepCategory category)
        {
            List<RepItem> items = FindAll(item => item.Category == category);
            if (items.Count == 0)
                return 0;

            RepItem oldest = items[0];
            RepItem newest = items[items.Count - 1];
            double days = (newest.TimeScraped.Date - oldest.TimeScraped.Date).TotalDays;
            return days < 1 ? 0 : (int)Math.Ceiling((newest.Value - oldest.Value) / days);
        }

        /// <summary>
        /// earned: the points of the category since the current period began, counted from the last
        /// reading before it (or the first inside it). projected: earned spread over the whole
        /// period at the rate so far, rounded up.
        /// </summary>
        public void GetCurrentPeriodPoints(RepPeriod period, RepCategory category, out int earned, out int projected)
        {
            DateTime now = DateTime.Now;
            DateTime start;
            DateTime end;
            switch (period)
            {
                case RepPeriod.Today:
                    start = now.Date;
                    end = start.AddDays(1);
                    break;
                case RepPeriod.Week:
                    start = now.WeekStartDate();
                    end = start.AddDays(7);
                    break;
                case RepPeriod.Month:
                    start = new DateTime(now.Year, now.Month, 1);
                    end = start.AddMonths(1);
                    break;
                default:
                    start = new DateTime(now.Year, 1, 1);
                    end = start.AddYears(1);
                    break;
            }

            earned = 0;
            projected = 0;
            List<RepItem> items = FindAll(item => item.Category == category);
            if (items.Count == 0)
                return;

            RepItem baseline = items.LastOrDefault(item => item.TimeScraped < start) ?? items.First(item => item.TimeScraped >= start);
            earned = items[items.Count - 1].Value - baseline.Value;

            double elapsedDays = (now - start).TotalDays;
            if (elapsedDays > 0)
                projected = (int)Math.Ceiling(earned * (end - start).TotalDays / elapsedDays);
        }
        #endregion
    }
}
