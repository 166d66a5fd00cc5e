/*
 * Runs the main window. The constructor reads command-line switches and saved settings, loads the
 * readings and subscribes to the shared scraper's events. On Loaded it fills the panels, wires
 * their events, draws the chart and builds the summary tables. Every chart setting change redraws
 * through RenderChart, which reads the checked categories, chart name, period and dates and hands
 * them to the chart panel. Get Data and a finished scrape recompute changed values, the summary
 * and the chart on the UI thread, and each summary refresh starts a leader scrape whose result
 * sets the overtake message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Microsoft.Win32;
using ReputationLib;
using System.Windows;
using System.Windows.Controls;

namespace RepWPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// This becomes true only at the end of the Loaded setup; the chart setting handlers skip
        /// RenderChart until then.
        /// </summary>
        private bool m_initialized;

        public MainWindow()
        {
            // GetCommandLineArgs puts the program path at index 0, so the loop below starts at 1.
            string[] args = Environment.GetCommandLineArgs();
            if ( args.Length > 1 )
            {
                for ( int i = 1; i < args.Length; i++ )
                {
                    string arg = args[i];

                    // Matching ignores case through ToLower, and db1 is accepted bare or with a
                    // slash or dash in front; any other argument is ignored.
                    switch ( arg.ToLower() )
                    {
                        case "db1":
                        case "/db1":
                        case "-db1":
                            Globals.AdjustExistingDbTotals = true;
                            break;
                    }
                }
            }

            // Settings are reread and copied into Globals before the window is built and before
            // GetData loads the readings.
            RepSettings.Default.Reload();
            Globals.UserID = RepSettings.Default.UserID;
            Globals.ConnectionString = RepSettings.Default.ConnectionString;

            InitializeComponent();

            WpfGlobals.Scraper.Reputations.GetData();
            // Each scraper handler below goes through the window's Dispatcher before it touches
            // any control.
            WpfGlobals.Scraper.ScrapeComplete += Scraper_ScrapeComplete;
            WpfGlobals.Scraper.ScrapeFail += Scraper_ScrapeFail;
            WpfGlobals.Scraper.ScrapeProgress+=Scraper_ScrapeProgress;
        }

        /// <summary>
        /// The static scraper keeps this window reachable while its handlers are attached, so
        /// Window_Closed detaches them; the finalizer runs on the finalizer thread.
        /// </summary>
        ~MainWindow()
        {
            AddControlEventHandlers( false );
            WpfGlobals.Scraper.ScrapeComplete -= Scraper_ScrapeComplete;
            WpfGlobals.Scraper.ScrapeFail -= Scraper_ScrapeFail;
            WpfGlobals.Scraper.ScrapeProgress -= Scraper_ScrapeProgress;
        }

        private void Window_Closed( object sender, EventArgs e )
        {
            WpfGlobals.Scraper.ScrapeComplete -= Scraper_ScrapeComplete;
            WpfGlobals.Scraper.ScrapeFail -= Scraper_ScrapeFail;
            WpfGlobals.Scraper.ScrapeProgress -= Scraper_ScrapeProgress;
        }

        /// <summary>
        /// Order matters here. Controls get their starting values before the handlers are attached,
        /// so setting the user ID text and the date pickers does not run TextChanged or
        /// SelectedDateChanged, which would save settings, reload data or recompute the goal. The
        /// flag is set before the first draw so the chart handlers start working from then on.
        /// </summary>
        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            InitControls();
            AddControlEventHandlers( true );
            m_initialized = true;

            RenderChart( );
            CalculateTopSection();
        }

        /// <summary>
        /// RenderChart reads the trend line box itself, so checking and unchecking both just
        /// redraw.
        /// </summary>
        private void checkBoxTrendLines_Unchecked( object sender, RoutedEventArgs e )
        {
            if ( m_initialized )
                RenderChart();
        }
        
        private void checkBoxTrendLines_Checked( object sender, RoutedEventArgs e )
        {
            if ( m_initialized )
                RenderChart();
        }

        /// <summary>
        /// None of these handlers uses its event args, because RenderChart rereads every chart
        /// control on each call.
        /// </summary>
        private void comboTimePeriod_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            if ( m_initialized )
                RenderChart();
        }

        private void comboChart_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            if ( m_initialized )
                RenderChart();
        }

        private void checkedLBCategories_CheckedChanged( object sender, CheckListBoxCheckedChangedEventArgs e )
        {
            if ( m_initialized )
                RenderChart();
        }

        /// <summary>
        /// The service is switched according to its current state, then the title reports the state
        /// read back afterwards.
        /// </summary>
        private void buttonManageSvc_Click( object sender, RoutedEventArgs e )
        {
            if ( WpfGlobals.Scraper.IsServiceRunning )
                WpfGlobals.Scraper.StopService();
            else
                WpfGlobals.Scraper.StartService();

            Title = WpfGlobals.Scraper.IsServiceRunning ? "Scraping service started" : "Scraping service stopped";
        }

        /// <summary>
        /// A whole number becomes the member whose readings are loaded, and is saved; other text
        /// is ignored. Get Data then shows the loaded readings.
        /// </summary>
        private void textBoxUserID_TextChanged( object sender, TextChangedEventArgs e )
        {
            // Each change of text is parsed, so typing "123" parses at "1", "12" and "123". The
            // settings are then saved and the data reloaded three times, while empty or
            // non-numeric text returns at once.
            int userID;
            if ( !int.TryParse( ConfigPanel.textBoxUserID.Text, out userID ) )
                return;

            Globals.UserID = userID;
            RepSettings.Default.UserID = userID;
            RepSettings.Default.Save( );
            WpfGlobals.Scraper.Reputations.GetData( );
        }

        private void textBoxGoalPoints_TextChanged( object sender, TextChangedEventArgs e )
        {
            RecalcGoal( );
        }

        private void buttonRecalcGoal_Click( object sender, RoutedEventArgs e )
        {
            RecalcGoal( );
        }

        private void dateTimePickerGoalDate_ValueChanged( object sender, SelectionChangedEventArgs e )
        {
            RecalcGoal( );
        }

        /// <summary>
        /// Shows the points a day needed to go from the latest total to the goal points by the
        /// goal date.
        /// </summary>
        private void RecalcGoal( )
        {
            int goalPoints;
            DateTime? goalDate = StatedGoalPanel.dateTimePickerGoalDate.SelectedDate;
            int currentPts = WpfGlobals.Scraper.Reputations.GetLatestPointValue( RepCategory.pts_All );

            // The checks run in order: a goal that is not a whole number, a missing date or one
            // that is not after today, and a goal already met. Only then is the daily rate
            // computed.
            if ( !int.TryParse( StatedGoalPanel.textBoxGoalPoints.Text, out goalPoints ) )
                StatedGoalPanel.labelGoalPerDay.Text = "Enter the goal as a whole number of points.";
            else if ( goalDate == null || goalDate.Value.Date <= DateTime.Now.Date )
                StatedGoalPanel.labelGoalPerDay.Text = "Pick a goal date after today.";
            else if ( goalPoints <= currentPts )
                StatedGoalPanel.labelGoalPerDay.Text = String.Format( "Goal reached: you have {0:#,##0} pts.", currentPts );
            else
            {
                // Because of the date check above, days is at least 1, so the division cannot be
                // by zero. For example, a goal of 10,000 with 9,000 now and a date 7 days away
                // gives 1,000 / 7 = 142.86, and the ceiling shows 143 pts a day.
                int days = ( goalDate.Value.Date - DateTime.Now.Date ).Days;
                int perDay = (int) Math.Ceiling( (double) ( goalPoints - currentPts ) / days );
                StatedGoalPanel.labelGoalPerDay.Text = String.Format( "{0:#,##0} pts a day to reach {1:#,##0} pts on {2}", perDay, goalPoints, goalDate.Value.ToString( "dd MMM yyyy" ) );
            }
        }

        private void buttonGetData_Click( object sender, RoutedEventArgs e )
        {
            // Changed values are recomputed before the summary tables and the chart are rebuilt
            // from the readings.
            Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate( )
                {
                    WpfGlobals.Scraper.Reputations.CalcChangedValues();
                    CalculateTopSection();
                    RenderChart();
                }
            ) );
        }

        #region RepScraper event handlers

        private void Scraper_ScrapeComplete( object sender, ScrapeEventArgs e )
        {
            // This runs the same sequence as Get Data, marshalled onto the window's Dispatcher
            // because WPF controls may only be touched on their own thread. Invoke makes the
            // calling thread wait until the refresh ends.
            Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate( )
                {
                    WpfGlobals.Scraper.Reputations.CalcChangedValues();
                    CalculateTopSection();
                    RenderChart();
                }
            ) );
        }

        /// <summary>
        /// Shows the message in the window's title, through the Dispatcher like ScrapeComplete.
        /// </summary>
        private void Scraper_ScrapeProgress( object sender, ScrapeEventArgs e )
        {
            Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate( )
                {
                    Title = e.Message;
                }
            ) );
        }

        private void Scraper_ScrapeFail( object sender, ScrapeEventArgs e )
        {
            // Failure messages go to the title bar just as progress messages do.
            Scraper_ScrapeProgress( sender, e );
        }

        #endregion

        /// <summary>
        /// One method attaches and detaches, so the two lists stay paired line for line; with add
        /// false, each handler added above is removed.
        /// </summary>
        private void AddControlEventHandlers( bool add )
        {
            if ( add )
            {
                ConfigPanel.buttonGetData.Click += buttonGetData_Click;
                ConfigPanel.buttonManageSvc.Click += buttonManageSvc_Click;
                ConfigPanel.textBoxUserID.TextChanged += textBoxUserID_TextChanged;
                StatedGoalPanel.textBoxGoalPoints.TextChanged += textBoxGoalPoints_TextChanged;
                StatedGoalPanel.buttonRecalcGoal.Click += buttonRecalcGoal_Click;
                StatedGoalPanel.dateTimePickerGoalDate.SelectedDateChanged += dateTimePickerGoalDate_ValueChanged;
                // This is the CheckListBox routed event, raised after the item's binding has been
                // updated, so RenderChart sees the new IsChecked values.
                ChartConfigPanel.checkedLBCategories.CheckedChanged += checkedLBCategories_CheckedChanged;
                ChartConfigPanel.comboChart.SelectionChanged += comboChart_SelectionChanged;
                ChartConfigPanel.comboTimePeriod.SelectionChanged += comboTimePeriod_SelectionChanged;
                ChartConfigPanel.checkBoxTrendLines.Checked += checkBoxTrendLines_Checked;
                ChartConfigPanel.checkBoxTrendLines.Unchecked += checkBoxTrendLines_Unchecked;
            }
            else
            {
                ConfigPanel.buttonGetData.Click -= buttonGetData_Click;
                ConfigPanel.buttonManageSvc.Click -= buttonManageSvc_Click;
                ConfigPanel.textBoxUserID.TextChanged -= textBoxUserID_TextChanged;
                StatedGoalPanel.textBoxGoalPoints.TextChanged -= textBoxGoalPoints_TextChanged;
                StatedGoalPanel.buttonRecalcGoal.Click -= buttonRecalcGoal_Click;
                StatedGoalPanel.dateTimePickerGoalDate.SelectedDateChanged -= dateTimePickerGoalDate_ValueChanged;
                ChartConfigPanel.checkedLBCategories.CheckedChanged -= checkedLBCategories_CheckedChanged;
                ChartConfigPanel.comboChart.SelectionChanged -= comboChart_SelectionChanged;
                ChartConfigPanel.comboTimePeriod.SelectionChanged -= comboTimePeriod_SelectionChanged;
                ChartConfigPanel.checkBoxTrendLines.Checked -= checkBoxTrendLines_Checked;
                ChartConfigPanel.checkBoxTrendLines.Unchecked -= checkBoxTrendLines_Unchecked;
            }
        }

        private void InitControls()
        {
            ConfigPanel.textBoxUserID.Text = Globals.UserID.ToString( );

            // Both the goal date and the chart range start at today. Because the handlers are not
            // attached yet, RecalcGoal does not run for this value.
            StatedGoalPanel.dateTimePickerGoalDate.SelectedDate = DateTime.Now.Date;
            StatedGoalPanel.dateTimePickerGoalDate.SelectedDateFormat = DatePickerFormat.Short;

            // The From and To pickers only affect the chart when the "Specified Period" option is
            // chosen.
            ChartConfigPanel.datePickerFrom.SelectedDate = DateTime.Now.Date;
            ChartConfigPanel.datePickerFrom.SelectedDateFormat = DatePickerFormat.Short;
            ChartConfigPanel.datePickerTo.SelectedDate = DateTime.Now.Date;
            ChartConfigPanel.datePickerTo.SelectedDateFormat = DatePickerFormat.Short;
        }

        private void RenderChart( )
        {
            DisplayCategories categories = new DisplayCategories( );

            // Only checked entries of the shared category list go into the set; with none checked,
            // an empty set is passed on.
            foreach ( CLBCategoryItem item in WpfGlobals.CLBCategories )
                if ( item.IsChecked )
                    categories.Add( item.EnumValue );

            // Get the name of the currently selected chart
            string chartName = ( (ComboBoxItem) ChartConfigPanel.comboChart.SelectedItem ).Content.ToString( );

            // Get the current setting of timeperiod control
            string comboTimePeriod = ( (ComboBoxItem) ChartConfigPanel.comboTimePeriod.SelectedItem ).Content.ToString( );

            //Get the current Dates
            DateTime dateFrom = comboTimePeriod == "Specified Period" ? ChartConfigPanel.datePickerFrom.SelectedDate.Value : new DateTime( 0 );
            // The pickers' SelectedDate is read only for "Specified Period". Any other choice
            // spans from DateTime tick 0, year 1, to now.
            DateTime dateTo = comboTimePeriod == "Specified Period" ? ChartConfigPanel.datePickerTo.SelectedDate.Value : DateTime.Now;

            // The trend line flag is set on the chart found by the combo text as its title.
            // IsChecked is a nullable bool, so comparing it with true turns null into false.
            WpfGlobals.Charts.GetChartByTitle( chartName ).ShowTrendLine = ChartConfigPanel.checkBoxTrendLines.IsChecked == true;

            // The charts throw when there are no readings yet or the range ends before it starts;
            // the message is shown and the window stays up.
            try
            {
                // Both dates lose their time part here, so a To date of now becomes midnight
                // today.
                ChartPanel.ShowChart( chartName, comboTimePeriod, dateFrom.Date, dateTo.Date, categories );
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message );
            }
        }

        private void CalculateTopSection()
        {
            // Both shared collections are emptied before refilling, so repeated refreshes do not
            // add duplicate rows.
            WpfGlobals.CurrentPoints.Clear();
            WpfGlobals.EarnedPoints.Clear();

            foreach ( RepCategory category in Enum.GetValues( typeof( RepCategory ) ) )
            {
                // Each RepCategory except None gets a row. The "#,#" format groups thousands, so
                // 1234567 shows as "1,234,567", while 0 shows as empty text because the format has
                // no zero placeholder.
                if ( category != RepCategory.None )
                    WpfGlobals.CurrentPoints.Add( new CurrentPointsItem( )
                    {
                        CategoryName = category.ToString(),
                        PointsAvg = string.Format( "{0:#,#}", WpfGlobals.Scraper.Reputations.GetDailyAverage( category )),
                        PointsValue = string.Format( "{0:#,#}", WpfGlobals.Scraper.Reputations.GetLatestPointValue( category ) )
                    } );
            }

            int earnedPoints;
            int projectedPoints;

            // There is one row for each RepPeriod value, each with the earned and projected totals
            // for pts_All.
            foreach ( RepPeriod period in Enum.GetValues( typeof( RepPeriod ) ) )
            {
                WpfGlobals.Scraper.Reputations.GetCurrentPeriodPoints( period, RepCategory.pts_All, out earnedPoints, out projectedPoints );

                WpfGlobals.EarnedPoints.Add( new EarnedPointsItem( )
                {
                    PeriodName = period.ToString( ),
                    PointsProjected = string.Format( "{0:#,#}", projectedPoints ),
                    PointsValue = string.Format( "{0:#,#}", earnedPoints )
                } );
            }

            //Always check leader
            ScrapeLeader leaderScraper = new ScrapeLeader( );
            // A new ScrapeLeader is created on every summary refresh. Each handler removes only
            // its own subscription once it has run.
            leaderScraper.ScrapeComplete += leaderScraper_ScrapeComplete;
            leaderScraper.ScrapeFail += leaderScraper_ScrapeFail;
            // This starts the leader scrape, and its result arrives through the two events above.
            leaderScraper.ScrapeWebPage( );
        }

        private void leaderScraper_ScrapeFail( object sender, ScrapeEventArgs e )
        {
            var sc = sender as ScrapeLeader;
            
            Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate( )
                {
                    UpdateLeaderInfo( sc, false );
                }
            ) );

            // The handler unsubscribes after Invoke returns, which is after the leader text has
            // been updated.
            sc.ScrapeFail -= leaderScraper_ScrapeFail;
        }

        private void leaderScraper_ScrapeComplete( object sender, ScrapeEventArgs e )
        {
            var sc = sender as ScrapeLeader;

            Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate( )
                {
                    UpdateLeaderInfo( sc, true );
                }
            ) );

            sc.ScrapeComplete -= leaderScraper_ScrapeComplete;
        }

        /// <summary>
        /// Compares the scraped leader with the one saved in settings. When the leader changes, the
        /// saved name, date and points are reset to mark the start of the new leader's stretch. The
        /// leader's pace is the points gained since then divided by the days elapsed, and it is set
        /// against the user's daily average to predict an overtake date.
        /// </summary>
        private void UpdateLeaderInfo( ScrapeLeader sender, bool success )
        {
            string leaderName = RepSettings.Default.LeaderName;
            int leaderPoints = RepSettings.Default.LeaderPoints;
            DateTime leaderDate = RepSettings.Default.LeaderDate;

            // This is true when no leader has been saved yet or the scraped name differs from the
            // saved one.
            bool newLeader = String.IsNullOrEmpty( leaderName ) || leaderName != sender.LeaderName;

            if ( success )
            {
                // When the leader is the user, the message is shown and the leader settings are
                // neither compared nor saved.
                if ( Globals.UserID == Convert.ToInt32( sender.LeaderID ) )
                {
                    LeaderPanel.labelOvertake.Text = "YOU'RE THE CURRENT POINTS LEADER!!!";
                    return;
                }
                
                // If we have a new leader (or our first leader), reset the properties and store the info away
                if ( newLeader )
                {
                    // A new stretch starts at midnight today with the leader's current points, so
                    // its first average is a gain of 0, giving a pace of 0.
                    leaderDate = DateTime.Now.Date;
                    leaderPoints = sender.LeaderPoints;

                    RepSettings.Default.LeaderName = sender.LeaderName;
                    RepSettings.Default.LeaderDate = leaderDate;
                    RepSettings.Default.LeaderPoints = leaderPoints;
                    RepSettings.Default.Save( );
                }

                bool paceMatch = false;
                int daysToCatch = 0;
                int currentPts = WpfGlobals.Scraper.Reputations.GetLatestPointValue( RepCategory.pts_All );
                int ptsDiff = sender.LeaderPoints - currentPts;
                // The span runs from midnight of the saved date to now, so it counts today's
                // hours. For example, a leader saved 4 days ago at 50,000 pts who now has 50,400
                // gives 400 / about 4.5 days, which rounds up to 89 a day.
                TimeSpan leaderSpan = DateTime.Now - leaderDate;
                // how much the leader is getting per day, avg over their stretch of consecutive days at the top
                int leaderDailyAvg = 0;
                int myDailyAvg = 0;

                // note that we are using LeaderPoints for this calc, not LeaderPoints plus projected. The idea is to
                // measure the pace of the leader in all points they get, not bonus points getting weighted to the end
                // of the week.
                if ( leaderSpan.TotalDays > 0 )
                {
                    leaderDailyAvg = (int) Math.Ceiling( ( sender.LeaderPoints - leaderPoints ) / leaderSpan.TotalDays );
                    myDailyAvg = WpfGlobals.Scraper.Reputations.GetDailyAverage( RepCategory.pts_All );
                    // The catch-up figure is the gap divided by how much faster the user earns
                    // than the leader. For example, a gap of 2,000 with the user at 300 a day and
                    // the leader at 100 gives 2,000 / 200, so 10 days.
                    paceMatch = myDailyAvg == leaderDailyAvg;
                    // how many days will it take for the user's avg to surpass the leader's
                    daysToCatch = (int) Math.Ceiling( (double) ptsDiff / ( myDailyAvg - leaderDailyAvg ) );
                }

                // When the span is not positive, the count stays 0. A count of zero or less falls
                // through to the pace messages.
                if ( daysToCatch > 0 )
                {
                    DateTime dayToCatch = DateTime.Now.AddDays( daysToCatch );
                    LeaderPanel.labelOvertake.Text = String.Format( "You will overtake {0} ({1:#,##0} pts) on {2}", sender.LeaderName, sender.LeaderPoints, dayToCatch.ToString( "dd MMM yyyy" ) );
                }
                else if ( paceMatch )
                    LeaderPanel.labelOvertake.Text = String.Format( "Forget it. {0} ({1:#,##0} pts) is matching your pace. You'll never catch him if you don't participate more.", sender.LeaderName, sender.LeaderPoints );
                else
                    LeaderPanel.labelOvertake.Text = String.Format( "Forget it. {0} ({1:#,##0} pts) is pulling away from you. You'll never catch him at the rate you're going.", sender.LeaderName, sender.LeaderPoints );
            }
            else
            {
                // A failed scrape leaves the saved leader settings unchanged.
                LeaderPanel.labelOvertake.Text = "Leader info scrape failed. No data.";
            }
        }
    }

    /// <summary>
    /// Holds the four chart objects, each built with its display title. GetChartByTitle matches a
    /// title against each chart's TitlePrefix, while GetChartByName and ShowChart match the Name of
    /// the chart control.
    /// </summary>
    public class RepChartCollection : List<RepChart>
    {
        public RepChartCollection()
        {
            ChartDailyChanges dailyChanges = new ChartDailyChanges("Accumulated By Day");
            ChartCurrentTrack chartCurrentTrack = new ChartCurrentTrack("Current Track");
            ChartOverall chartOverall = new ChartOverall("Overall Breakdown");
            ChartAccumulated chartAccumulated = new ChartAccumulated("Accumulated Since");

            this.Add(dailyChanges);
            this.Add(chartCurrentTrack);
            this.Add(chartOverall);
            this.Add(chartAccumulated);
        }

        public RepChart GetChartByName(ChartNames name)
        {
            // The enum value's name is compared with each chart control's Name; FirstOrDefault
            // returns null when nothing matches.
            return this.FirstOrDefault(item => item.ChartObj.Name == name.ToString());
        }

        public RepChart GetChartByTitle(string title)
        {
            return this.FirstOrDefault(item => item.TitlePrefix == title);
        }

        public void ShowChart(string name)
        {
            // Only the matching chart is made visible. The others become Hidden, which in WPF
            // still keeps their layout space, unlike Collapsed.
            foreach(RepChart repChart in this)
                repChart.ChartObj.Visibility = repChart.ChartObj.Name == name ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
