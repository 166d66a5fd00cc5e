using System;

namespace ReputationLib
{
    /// <summary>
    /// One category's points in one reading of the member's page.
    /// </summary>
    public class RepItem
    {
        public RepCategory Category { get; set; }

        /// <summary>
        /// The points after the reading.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// The change since the reading before; set by RepItemCollection.CalcChangedValues.
        /// </summary>
        public int ChangeValue { get; set; }

        public int CPUserID { get; set; }
        public DateTime TimeScraped { get; set; }
    }
}
