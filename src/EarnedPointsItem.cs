/*
 * Holds one period's earned and projected points as display strings for WPF binding. Each setter
 * raises PropertyChanged, so a bound view refreshes on every set. The collection subclass adds
 * nothing to ObservableCollection, which already notifies on add, remove and clear.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RepWPF
{
    /// <summary>
    /// A collection for EarnedPointsItem objects
    /// </summary>
    public class EarnedPointsCollection : ObservableCollection<EarnedPointsItem>
    {
        public EarnedPointsCollection()
            : base()
        {
        }
    }

    /// <summary>
    /// Wpf class for get/set of EarnedPointsItem
    /// </summary>
    public class EarnedPointsItem : INotifyPropertyChanged
    {
        #region Private member variables
        
        /// <summary>
        /// Fields start as empty strings rather than null, so bound text is blank until a value is
        /// set.
        /// </summary>
        private string m_periodName = "";
        private string m_pointsValue = "";
        private string m_pointsProjected = "";

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged( string name )
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;

            if ( handler != null )
            {
                handler( this, new PropertyChangedEventArgs( name ) );
            }
        }

        #endregion

        #region Public interface
        
        public string PeriodName
        {
            get
            {
                return this.m_periodName;
            }
            set
            {
                this.m_periodName = value;
                // This is raised on every set, even when the new value equals the old one.
                OnPropertyChanged( "PeriodName" );
            }
        }

        public string PointsValue
        {
            get
            {
                return this.m_pointsValue;
            }
            set
            {
                this.m_pointsValue = value;
                OnPropertyChanged( "PointsValue" );
            }
        }

        public string PointsProjected
        {
            get
            {
                return this.m_pointsProjected;
            }
            set
            {
                this.m_pointsProjected = value;
                OnPropertyChanged( "PointsProjected" );
            }
        }

        #endregion
    }
}
