/*
 * Event data that pairs a gallery button with the data item it is prepared for. Both values are
 * set only by the constructor.
 */
using System;
using Divelements.SandRibbon;
using VALRELIO.Workflow.Chart;

namespace VALRELIO.Workflow.Designer
{
    public class PrepareGalleryItemEventArgs : EventArgs
    {
        public PrepareGalleryItemEventArgs(GalleryButton button, object dataItem)
        {
            Button = button;
            DataItem = dataItem;
        }

        public GalleryButton Button { get; private set; }
        public object DataItem { get; private set; }

      }
}
