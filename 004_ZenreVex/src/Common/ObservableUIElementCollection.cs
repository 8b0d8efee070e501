/*
 * Adds notifications to a UI element collection: ItemAdded after Add, ItemRemoved after Remove or
 * RemoveAt, and PreviewItemRemoved before RemoveAt. Only these three overrides raise the events.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;


namespace ZenreVex.Common
{
    public class ObservableUIElementCollection : UIElementCollection
	{
        public event Action< UIElement > ItemAdded;
        public event Action< UIElement > PreviewItemRemoved;
        public event Action< UIElement > ItemRemoved;
	    
        [DebuggerStepThrough]
        public ObservableUIElementCollection( UIElement visualParent, FrameworkElement logicalParent )
			: base( visualParent, logicalParent )
		{}



        [DebuggerStepThrough]
        public override int Add( UIElement element )
		{
		    int result = base.Add( element );
            
            ItemAdded?.Invoke( element );

			return result;
		}


	    [DebuggerStepThrough]
        public override void Remove( UIElement element )
		{
			base.Remove( element );

			// No PreviewItemRemoved is raised on this path. Only RemoveAt gives listeners a chance
			// to act before the element leaves.
			ItemRemoved?.Invoke( element );
		}


        [DebuggerStepThrough]
        public override void RemoveAt( int index )
        {
            // The element is read before removal, so both events can report it after its index no
            // longer refers to it.
            UIElement element = this[ index ];

            // Listeners run while the element is still in the collection.
            PreviewItemRemoved?.Invoke( element );

            base.RemoveAt( index );

            ItemRemoved?.Invoke( element );
        }
    }
}
