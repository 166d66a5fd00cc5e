/*
 * Turns any tick or clear of a toggle button inside this list into one CheckedChanged event. The
 * constructor listens for Checked and Unchecked as they bubble up from the boxes in the list's
 * items. Each toggle first pushes the box's IsChecked binding to its source, then raises
 * CheckedChanged with this list as its source. Because CheckedChanged bubbles, ancestors of the
 * list can handle it too.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace RepWPF
{
    public class CheckListBox : ListBox
    {
        static CheckListBox()
        {
            // Points the default style key at CheckListBox, so WPF looks for a theme style keyed
            // by this type instead of using the ListBox style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( CheckListBox ),
                new FrameworkPropertyMetadata( typeof( CheckListBox ) ) );
        }

        public static readonly RoutedEvent CheckedChangedEvent = EventManager.RegisterRoutedEvent( "CheckedChanged",
            RoutingStrategy.Bubble, typeof( EventHandler<CheckListBoxCheckedChangedEventArgs> ), typeof( CheckListBox ) );

        /// <summary>
        /// Raised when an item's box is ticked or cleared.
        /// </summary>
        public event EventHandler<CheckListBoxCheckedChangedEventArgs> CheckedChanged
        {
            add { AddHandler( CheckedChangedEvent, value ); }
            remove { RemoveHandler( CheckedChangedEvent, value ); }
        }

        public CheckListBox()
        {
            AddHandler( ToggleButton.CheckedEvent, new RoutedEventHandler( OnItemToggled ) );
            AddHandler( ToggleButton.UncheckedEvent, new RoutedEventHandler( OnItemToggled ) );
        }

        private void OnItemToggled( object sender, RoutedEventArgs e )
        {
            // The box's binding is brought up to date first, so handlers read the item's new IsChecked.
            BindingExpression binding = ( (ToggleButton) e.OriginalSource ).GetBindingExpression( ToggleButton.IsCheckedProperty );
            // A box with no binding on IsChecked has no expression to update, but the event is
            // still raised.
            if ( binding != null )
                binding.UpdateSource();

            RaiseEvent( new CheckListBoxCheckedChangedEventArgs( CheckedChangedEvent, this ) );
        }
    }

    public class CheckListBoxCheckedChangedEventArgs : RoutedEventArgs
    {
        public CheckListBoxCheckedChangedEventArgs( RoutedEvent routedEvent, object source )
            : base( routedEvent, source )
        {
        }
    }
}
