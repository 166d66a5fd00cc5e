/*
 * Holds the app-wide scraper, chart collection, points collections and category checklist. All of
 * them are created once in the static constructor, on the first access to any member. The setters
 * are private, so the references never change afterwards, though their contents can. The checklist
 * gets one checked item for every RepCategory value except None, named by the enum value's text.
 */
using System;
using ReputationLib;

namespace RepWPF
{
    public static class WpfGlobals
    {
        #region Public properties
        public static RepScraper Scraper
        {
            get { return m_scraper; }
            private set { m_scraper = value; }
        }

        public static RepChartCollection Charts
        {
            get { return m_charts; }
            private set { m_charts = value; }
        }

        public static CurrentPointsCollection CurrentPoints
        {
            get { return m_currentPointsCollection; }
            private set { m_currentPointsCollection = value; }
        }

        public static EarnedPointsCollection EarnedPoints
        {
            get { return m_earnedPointsCollection; }
            private set { m_earnedPointsCollection = value; }
        }

        public static CLBCategoryList CLBCategories
        {
            get { return m_clbCategories; }
            private set { m_clbCategories = value; }
        }
        #endregion

        #region Code
        /// <summary>
        /// A static constructor runs once before first use. If it throws, every later access to the
        /// type throws TypeInitializationException.
        /// </summary>
        static WpfGlobals()
        {
            Scraper = new RepScraper(startService: false);
            Charts = new RepChartCollection();
            CurrentPoints = new CurrentPointsCollection();
            EarnedPoints = new EarnedPointsCollection();
            CLBCategories = new CLBCategoryList();

            // Enum.GetValues returns the values sorted by their underlying number, so the
            // checklist follows that order rather than declaration order.
            var enumValues = Enum.GetValues(typeof(RepCategory));
            foreach (RepCategory value in enumValues)
            {
                // None is left out, so it never appears as a choice in the checklist.
                if (value != RepCategory.None)
                    CLBCategories.Add(
                        new CLBCategoryItem() { EnumValue = value, IsChecked = true, Name = value.ToString() }
                    );
            }
        }
        #endregion

        static RepScraper m_scraper;
        static RepChartCollection m_charts;
        static CurrentPointsCollection m_currentPointsCollection;
        static EarnedPointsCollection m_earnedPointsCollection;
        static CLBCategoryList m_clbCategories;
    }
}
