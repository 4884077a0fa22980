/*
 * Gallery subclass that raises its own PrepareItem event for each item container the base class
 * prepares, but only when that container is a GalleryButton. The event is declared with new, so it
 * hides the base member of that name and is reached only through a FixedGallery reference. Its
 * handlers live in the private prepareItem delegate, which the override reads.
 */
using Divelements.SandRibbon;
using System.Windows;

namespace VALRELIO.Workflow.Designer
{

    public class FixedGallery : Gallery
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // Base preparation runs first, so handlers receive the button after the base class has
            // set it up.
            base.PrepareContainerForItemOverride(element, item);
            GalleryButton button = element as GalleryButton;
            if (button != null && prepareItem != null)
            {
                prepareItem(this, new PrepareGalleryItemEventArgs(button, item));
            }
        }

        private System.EventHandler<VALRELIO.Workflow.Designer.PrepareGalleryItemEventArgs> prepareItem;

        /// <summary>
        /// Occurs when a container is being readied for display.
        /// </summary>
        public new event System.EventHandler<PrepareGalleryItemEventArgs> PrepareItem
        {
            add
            {
                System.EventHandler<PrepareGalleryItemEventArgs> eventHandler;
                System.EventHandler<PrepareGalleryItemEventArgs> eventHandler2 = prepareItem;
                do
                {
                    eventHandler = eventHandler2;
                    System.EventHandler<PrepareGalleryItemEventArgs> handler = (System.EventHandler<PrepareGalleryItemEventArgs>)System.Delegate.Combine(eventHandler, value);
                    // CompareExchange stores the new delegate only if prepareItem still equals the
                    // snapshot; otherwise it returns the newer value and the loop retries, so
                    // concurrent subscribers are not lost.
                    eventHandler2 = System.Threading.Interlocked.CompareExchange<System.EventHandler<PrepareGalleryItemEventArgs>>(ref prepareItem, handler, eventHandler);
                }
                while ((object)eventHandler2 != eventHandler);
            }
            remove
            {
                System.EventHandler<PrepareGalleryItemEventArgs> eventHandler;
                System.EventHandler<PrepareGalleryItemEventArgs> eventHandler2 = prepareItem;
                do
                {
                    eventHandler = eventHandler2;
                    System.EventHandler<PrepareGalleryItemEventArgs> handler = (System.EventHandler<PrepareGalleryItemEventArgs>)System.Delegate.Remove(eventHandler, value);
                    eventHandler2 = System.Threading.Interlocked.CompareExchange<System.EventHandler<PrepareGalleryItemEventArgs>>(ref prepareItem, handler, eventHandler);
                }
                while ((object)eventHandler2 != eventHandler);
            }
        }

    }
}
