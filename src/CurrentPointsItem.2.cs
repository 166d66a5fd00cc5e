using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RepWPF
{
    /// <summary>
    /// A collection for CurrentPointsItem objects
    /// </summary>
    public class CurrentPointsCollection : ObservableCollection<CurrentPointsItem>
    {
        /// <summary>
        /// A named subclass of the generic collection, so it can be declared and bound without a
        /// generic type argument.
        /// </summary>
        public CurrentPointsCollection()
            : base()
        {
        }
    }

    /// <summary>
    /// Wpf class for get/set of CurrentPointsItem
    /// </summary>
    public class CurrentPointsItem : INotifyPropertyChanged
    {
        #region Private member variables
        
        private string m_categoryName = "";
        private string m_pointsAvg = "";
        private string m_pointsValue = "";

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged( string name )
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the check and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;

            if ( handler != null )
            {
                handler( this, new PropertyChangedEventArgs( name ) );
            }
        }

        #endregion

        #region Public interface
        
        public string CategoryName
        {
            get
            {
                return this.m_categoryName;
            }
            set
            {
                this.m_categoryName = value;
                OnPropertyChanged( "CategoryName" );
            }
        }

        public string PointsAvg
        {
            get
            {
                return this.m_pointsAvg;
            }
            set
            {
                this.m_pointsAvg = value;
                OnPropertyChanged( "PointsAvg" );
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

        #endregion
    }
}
