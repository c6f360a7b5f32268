// PLACEHOLDER (skeleton): replaced by the recording-control issue.
using System.Windows.Controls;

namespace Microsoft.Samples.KMoore.WPFSamples.Zap
{
    public class ZapScroller : ContentControl
    {
        public int CurrentItemIndex { get; set; }
        public ZapPanel ZapPanel { get; set; }
    }

    public class ZapPanel : Panel
    {
    }
}
