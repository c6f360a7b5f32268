/*
 * Checks that a Viewlist keeps its views, its items and the last active view through an
 * XmlSerializer round trip, and that the view comparer puts names in ascending order with null
 * first.
 */
using System.IO;
using System.Xml.Serialization;
using Xunit;

namespace torlaNia.Tests
{
    public class ViewlistTests
    {
        /// <summary>
        /// Every view gets the same background image, so views differ only in name and timer.
        /// </summary>
        static Viewlist.View NewView(string name, int timer) => new Viewlist.View { Name = name, Timer = timer, Bg_image = "bg.png" };

        [Fact]
        public void SavedAndLoadedLikeWindow1()
        {
            var list = new Viewlist { LastactiveView = 1 };
            list.Views.Add(NewView("Hof", 0));
            list.Views.Add(NewView("Eingang", 30));
            list.Views[0].ViewItems.Add(new Viewlist.ViewItem { Itemtype = Viewlist.Itemtypes.CameraMain, Camera = "Cam1", Domain = "127.0.0.1", Width = 320, rWidth = 0.5 });

            var s = new XmlSerializer(typeof(Viewlist));
            var w = new StringWriter();
            s.Serialize(w, list);
            Assert.Contains("<Viewlist", w.ToString());
            var back = (Viewlist)s.Deserialize(new StringReader(w.ToString()));

            Assert.Equal(1, back.LastactiveView);
            // FindView returns the index of the named view, or -1 when no view has that name.
            Assert.Equal(1, back.FindView("Eingang"));
            Assert.Equal(-1, back.FindView("Garage"));
            // Only the second view has a timer above zero, so one view is counted.
            Assert.Equal(1, back.GetNumberofViewsWithTimer());
            Viewlist.ViewItem item = back.Views[0].ViewItems[0];
            // A tuple compares all five restored item fields in one assertion.
            Assert.Equal((Viewlist.Itemtypes.CameraMain, "Cam1", "127.0.0.1", 320, 0.5), (item.Itemtype, item.Camera, item.Domain, item.Width, item.rWidth));
        }

        [Fact]
        public void ComparerSortsByNameNullFirst()
        {
            var list = new Viewlist();
            list.Views.AddRange(new[] { NewView("Hof", 0), NewView(null, 0), NewView("Eingang", 0) });
            list.Views.Sort(new Viewlist.View.DescendingComparer());
            // The asserted order is ascending by name, with the null name before every other name.
            Assert.Equal(new[] { null, "Eingang", "Hof" }, list.Views.ConvertAll(v => v.Name));
        }
    }
}
