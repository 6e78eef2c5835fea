/*
 * Builds a minimal drawing source with a name and a list of children, and checks what its base
 * class adds. The base writes XML with the root named after the runtime type. It also raises
 * ModelChanged for the object's own property changes and for changes of children while they are in
 * its list. The child list is hooked to the base's collection handler, and that hook is what
 * carries children's changes up to the parent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using Autodesk.Gis.ObjectModels.DrawingSource;
using Xunit;

namespace Tests.DrawingSource
{
    public class SimpleDrawingSource : DrawingSourceObject
    {
        public ObservableCollection<SimpleDrawingSource> Children;
        private string name;
        public string Name { get { return name; } set { name = value; OnPropertyChanged("Name"); } }

        /// <summary>
        /// The tests use Children straight after construction, so they rely on the base calling
        /// this during construction. OnCollectionChanged is where children get hooked and unhooked.
        /// </summary>
        protected override void InitializeComplexMembers()
        {
            Children = new ObservableCollection<SimpleDrawingSource>();
            Children.CollectionChanged += OnCollectionChanged;
        }

        public override void AddToDom(XmlDocument doc, XmlElement node) { node.SetAttribute("name", name); }
        /// <summary>
        /// Copies only the name; children are not cloned.
        /// </summary>
        public override DrawingSourceObject Clone() { return new SimpleDrawingSource { Name = name }; }
    }

    public class DrawingSourceObjectTests
    {
        [Fact]
        public void ToXmlNamesTheRootAfterTheRuntimeType()
        {
            Assert.Equal("<SimpleDrawingSource name=\"a\" />", new SimpleDrawingSource { Name = "a" }.ToXml());
        }

        [Fact]
        public void ChangesBubbleFromChildrenUntilTheyAreRemoved()
        {
            var parent = new SimpleDrawingSource();
            var child = new SimpleDrawingSource();
            var seen = new List<object>();
            var order = new List<string>();
            parent.ModelChanged += (s, e) => seen.Add(s);
            child.PropertyChanged += (s, e) => order.Add("property");
            child.ModelChanged += (s, e) => order.Add("model");

            parent.Children.Add(child);
            child.Name = "x";
            parent.Children.Remove(child);
            child.Name = "y";

            // Adding and removing each raise ModelChanged with the collection as sender. A child's
            // change while in the list arrives with the child as sender, and the change after
            // removal does not reach the parent. The child's own PropertyChanged comes before its
            // ModelChanged both times.
            Assert.Equal(new object[] { parent.Children, child, parent.Children }, seen);
            Assert.Equal(new[] { "property", "model", "property", "model" }, order);
        }

        [Fact]
        public void AReplacedChildStopsBubblingAndItsReplacementStarts()
        {
            var parent = new SimpleDrawingSource();
            SimpleDrawingSource first = new SimpleDrawingSource(), second = new SimpleDrawingSource();
            parent.Children.Add(first);
            var seen = new List<object>();
            parent.ModelChanged += (s, e) => seen.Add(s);

            // Replacing an item raises one change from the collection, stops the old child's
            // bubbling and starts the new one's.
            parent.Children[0] = second;
            first.Name = "x";
            second.Name = "y";

            Assert.Equal(new object[] { parent.Children, second }, seen);
        }
    }
}
