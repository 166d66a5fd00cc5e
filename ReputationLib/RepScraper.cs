using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;

namespace ReputationLib
{
    /// <summary>
    /// Reads the page of Globals.UserID and stores each reading in Reputations. Its service
    /// scrapes at once, then every 24 hours.
    /// </summary>
    public class RepScraper : WebScraper
    {
        public RepScraper(bool startService)
        {
            Reputations = new RepItemCollection();
            m_timer.Elapsed += delegate { ScrapeWebPage(); };
            if (startService)
                StartService();
        }

        public RepItemCollection Reputations { get; private set; }

        public bool IsServiceRunning
        {
            get { return m_timer.Enabled; }
        }

        /// <summary>
        /// Scrapes at once, off the calling thread, then every 24 hours.
        /// </summary>
        public void StartService()
        {
            m_timer.Start();
            Task.Run(() => ScrapeWebPage());
        }

        public void StopService()
        {
            m_timer.Stop();
        }

        protected override string PagePath
        {
            get { return "member/" + Globals.UserID; }
        }

        /// <summary>
        /// A row per category, named as RepCategory names it, and a Total row, read as pts_All.
        /// </summary>
        protected override void ReadRows(List<string[]> rows)
        {
            DateTime now = DateTime.Now;
            List<RepItem> reading = new List<RepItem>();
            foreach (string[] cells in rows)
            {
                RepCategory category = RepCategory.pts_All;
                if (cells.Length == 2 && (cells[0] == "Total" || Enum.TryParse(cells[0], out category)))
                    reading.Add(new RepItem() { Category = category, Value = ParsePoints(cells[1]), CPUserID = Globals.UserID, TimeScraped = now });
            }

            if (reading.Count == 0)
                throw new Exception("no points on the page");
            Reputations.AddReading(reading);
        }

        readonly Timer m_timer = new Timer(TimeSpan.FromHours(24).TotalMilliseconds);
    }
}
