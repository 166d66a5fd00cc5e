/*
 * Tests the scrapers against a local site server that serves a temporary CSV members file. The
 * constructor picks a free loopback port, points RepSettings.Default.SiteUrl at it, writes two
 * members and builds the server. Each test except the last starts the server before scraping, and
 * Watched collects any ScrapeFail messages for the assertions. Dispose stops the site, deletes the
 * file and then runs the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ReputationLib;
using RepSite;
using Xunit;

namespace ReputationLib.Tests
{
    /// <summary>
    /// Scrapes the stand-in site, started here on a free loopback port with a members file of the
    /// test's own.
    /// </summary>
    public class ScraperTests : DbTest
    {
        const string Header = "id,name,XP,Muscial,Entertainment,Intellectual,CC,Sports,Lifesupport,Performances\n";

        readonly string m_membersFile = Path.GetTempFileName();
        readonly SiteServer m_site;
        readonly List<string> m_failures = new List<string>();

        public ScraperTests()
        {
            // The URL is set before the server is built, so the site and the scrapers use the same
            // address.
            RepSettings.Default.SiteUrl = "http://127.0.0.1:" + FreePort() + "/";
            WriteMembers("1,Ann,1200,350,80,4100,15,220,60,900", "2,Top,15230,1200,2400,30000,500,80,1000,40");
            m_site = new SiteServer(m_membersFile, RepSettings.Default.SiteUrl);
        }

        public override void Dispose()
        {
            m_site.Dispose();
            File.Delete(m_membersFile);
            base.Dispose();
        }

        void WriteMembers(params string[] members)
        {
            File.WriteAllText(m_membersFile, Header + string.Join("\n", members));
        }

        /// <summary>
        /// Port 0 lets the system choose a free port; the listener is stopped again so the site can
        /// bind that port.
        /// </summary>
        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        T Watched<T>(T scraper) where T : WebScraper
        {
            // Each failure message is kept, so a test can assert there were none or count them.
            scraper.ScrapeFail += (sender, e) => m_failures.Add(e.Message);
            return scraper;
        }

        [Fact]
        public void Scrape_StoresTheReading_AndASecondScrapeGivesTheChanges()
        {
            m_site.Start();
            RepScraper scraper = Watched(new RepScraper(false));
            bool completed = false;
            scraper.ScrapeComplete += (sender, e) => completed = true;

            scraper.ScrapeWebPage();

            Assert.True(completed);
            // The last value, 6925, is the sum of the eight before it:
            // 1200+350+80+4100+15+220+60+900.
            Assert.Equal(new[] { 1200, 350, 80, 4100, 15, 220, 60, 900, 6925 }, scraper.Reputations.Select(item => item.Value));
            // The first enum value is skipped because no reading is stored for it.
            Assert.Equal(Enum.GetValues<RepCategory>().Skip(1), scraper.Reputations.Select(item => item.Category));
            Assert.Single(scraper.Reputations.Select(item => item.TimeScraped).Distinct());

            // Ann's first value rises from 1200 to 1234 and her last from 900 to 1000.
            WriteMembers("1,Ann,1234,350,80,4100,15,220,60,1000", "2,Top,15230,1200,2400,30000,500,80,1000,40");
            scraper.ScrapeWebPage();
            RepItemCollection loaded = new RepItemCollection();
            loaded.GetData();

            Assert.Empty(m_failures);
            // Skip(9) passes over the first reading's nine stored items, leaving changes of 34,
            // 100 and a total of 134.
            Assert.Equal(new[] { 34, 0, 0, 0, 0, 0, 0, 100, 134 }, loaded.Skip(9).Select(item => item.ChangeValue));
        }

        [Fact]
        public void Scrape_OfAnUnknownMember_FailsAndStoresNothing()
        {
            m_site.Start();
            // No row has id 99, so the site answers with 404.
            Globals.UserID = 99;
            RepScraper scraper = Watched(new RepScraper(false));

            scraper.ScrapeWebPage();
            scraper.Reputations.GetData();

            Assert.Contains("404", Assert.Single(m_failures));
            Assert.Empty(scraper.Reputations);
        }

        [Fact]
        public void ScrapeLeader_FindsTheHighestTotal()
        {
            m_site.Start();
            ScrapeLeader leader = Watched(new ScrapeLeader());

            leader.ScrapeWebPage();

            Assert.Empty(m_failures);
            // Top totals 50450, which is higher than Ann's 6925.
            Assert.Equal(("2", "Top", 50450), (leader.LeaderID, leader.LeaderName, leader.LeaderPoints));
        }

        [Fact]
        public void Scrapes_WithNothingListening_Fail()
        {
            // The site was never started here, so both scrapers fail to connect.
            Watched(new RepScraper(false)).ScrapeWebPage();
            Watched(new ScrapeLeader()).ScrapeWebPage();

            Assert.Equal(2, m_failures.Count);
        }
    }
}
