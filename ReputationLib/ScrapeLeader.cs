using System;
using System.Collections.Generic;
using System.Linq;

namespace ReputationLib
{
    /// <summary>
    /// Reads the site's leader: the row of id, name and total points.
    /// </summary>
    public class ScrapeLeader : WebScraper
    {
        public string LeaderID { get; private set; }
        public string LeaderName { get; private set; }
        public int LeaderPoints { get; private set; }

        protected override string PagePath
        {
            get { return "leader"; }
        }

        protected override void ReadRows(List<string[]> rows)
        {
            // Only a row of exactly three cells counts; rows of other widths are skipped.
            string[] cells = rows.FirstOrDefault(row => row.Length == 3);
            if (cells == null)
                throw new Exception("no leader on the page");

            // Points are parsed first, so a bad number throws before the ID and name change.
            LeaderPoints = ParsePoints(cells[2]);
            LeaderID = cells[0];
            LeaderName = cells[1];
        }
    }
}
