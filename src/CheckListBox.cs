using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;

namespace RepWPF
{
#pragma warning disable 618
    /// <summary>
    /// Overriding the default style key makes WPF look for a theme style keyed to this type instead
    /// of reusing the ListBox style.
    /// </summary>
    public class CheckListBox : ListBox
    {
        static CheckListBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( CheckListBox ),
                new FrameworkPropertyMetadata( typeof( CheckListBox ) ) );
        }
    }
#pragma warning restore 618
}
