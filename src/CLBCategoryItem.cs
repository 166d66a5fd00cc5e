using System.Collections.ObjectModel;
using ReputationLib;

namespace RepWPF
{
    /// <summary>
    /// A collection for CLBCategoryItem objects
    /// </summary>
    public class CLBCategoryList : ObservableCollection<CLBCategoryItem>
    {
        /// <summary>
        /// A named subclass of the generic collection, so it can be declared and bound without a
        /// generic type argument.
        /// </summary>
        public CLBCategoryList()
            : base()
        {
        }
    }

    /// <summary>
    /// One category of the chart panel's check list; its box is bound two-way to IsChecked.
    /// </summary>
    public class CLBCategoryItem
    {
        public RepCategory EnumValue { get; set; }
        public bool IsChecked { get; set; }
        public string Name { get; set; }
    }
}
