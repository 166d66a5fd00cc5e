/*
 * Holds display rows of text for each category's points and average. Each setter raises
 * PropertyChanged with its property's name, so bound views refresh when a value is replaced. The
 * collection raises its own notices when rows are added or removed.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using ReputationLib;

namespace RepWPF
{
    /// <summary>
    /// A collection for CurrentPointsItem objects
    /// </summary>
    public class CurrentPointsCollection : ObservableCollection<CurrentPointsItem>
    {
        public CurrentPointsCollection()
            : base()
        {
        }
    }

    public class CurrentPointsItem : INotifyPropertyChanged
    {
        #region Public Properties
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first so a subscriber removed between the null check
        /// and the call cannot cause a null call.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public string CategoryName
        {
            get { return m_categoryName; }
            // The event fires on every assignment, even when the new value equals the old one.
            set
            {
                m_categoryName = value;
                OnPropertyChanged("CategoryName");
            }
        }

        public string PointsValue
        {
            get { return m_pointsValue; }
            set
            {
                m_pointsValue = value;
                OnPropertyChanged("PointsValue");
            }
        }

        public string PointsAvg
        {
            get { return m_pointsAvg; }
            set
            {
                m_pointsAvg = value;
                OnPropertyChanged("PointsAvg");
            }
        }
        #endregion

        /// <summary>
        /// Fields start as empty strings rather than null, so bindings show blank text before the
        /// first assignment.
        /// </summary>
        string m_categoryName = "";
        string m_pointsValue = "";
        string m_pointsAvg = "";
    }
}
