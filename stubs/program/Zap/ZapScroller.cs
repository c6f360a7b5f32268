// Stands for the Zap controls of Kevin Moore's WPF samples: a ZapScroller holding a ZapPanel
// as its content, the panel showing one child, the one at CurrentItemIndex.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Samples.KMoore.WPFSamples.Zap
{
    public class ZapScroller : ContentControl
    {
        private int currentItemIndex;

        public int CurrentItemIndex
        {
            get { return currentItemIndex; }
            set
            {
                currentItemIndex = value;
                if (ZapPanel != null)
                    ZapPanel.InvalidateArrange();
            }
        }

        public ZapPanel ZapPanel
        {
            get { return Content as ZapPanel; }
        }
    }

    /// <summary>
    /// Lays its children side by side, each the panel's size, shifted so the current one fills
    /// the panel; the others are clipped away.
    /// </summary>
    public class ZapPanel : Panel
    {
        public ZapPanel()
        {
            ClipToBounds = true;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            Size desired = new Size();
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(availableSize);
                desired.Width = Math.Max(desired.Width, child.DesiredSize.Width);
                desired.Height = Math.Max(desired.Height, child.DesiredSize.Height);
            }
            return desired;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            ZapScroller scroller = Parent as ZapScroller;
            int current = scroller != null ? scroller.CurrentItemIndex : 0;
            for (int i = 0; i < InternalChildren.Count; i++)
                InternalChildren[i].Arrange(new Rect((i - current) * finalSize.Width, 0, finalSize.Width, finalSize.Height));
            return finalSize;
        }
    }
}
