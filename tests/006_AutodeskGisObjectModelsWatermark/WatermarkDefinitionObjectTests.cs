/*
 * Checks the same inherited behaviour for WatermarkDefinitionObject through SimpleWatermark, a
 * subclass with one string property and one observable child list. ToXml is expected to emit a
 * root element named after the runtime type. A parent's ModelChanged is expected to report adds,
 * removes and replacements in its list, plus property changes of children only while they remain
 * in it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using Autodesk.Gis.ObjectModels.WatermarkDefinition;
using Xunit;

namespace Tests.WatermarkDefinition
{
    public class SimpleWatermark : WatermarkDefinitionObject
    {
        public ObservableCollection<SimpleWatermark> Children;
        private string name;
        public string Name { get { return name; } set { name = value; OnPropertyChanged("Name"); } }

        protected override void InitializeComplexMembers()
        {
            Children = new ObservableCollection<SimpleWatermark>();
            // The base OnCollectionChanged handler carries child events up; the bubbling tests
            // depend on this subscription.
            Children.CollectionChanged += OnCollectionChanged;
        }

        public override void AddToDom(XmlDocument doc, XmlElement node) { node.SetAttribute("name", name); }
        /// <summary>
        /// Copies only Name; Children are not carried over.
        /// </summary>
        public override WatermarkDefinitionObject Clone() { return new SimpleWatermark { Name = name }; }
    }

    public class WatermarkDefinitionObjectTests
    {
        [Fact]
        public void ToXmlNamesTheRootAfterTheRuntimeType()
        {
            Assert.Equal("<SimpleWatermark name=\"a\" />", new SimpleWatermark { Name = "a" }.ToXml());
        }

        [Fact]
        public void ChangesBubbleFromChildrenUntilTheyAreRemoved()
        {
            var parent = new SimpleWatermark();
            var child = new SimpleWatermark();
            var seen = new List<object>();
            var order = new List<string>();
            parent.ModelChanged += (s, e) => seen.Add(s);
            child.PropertyChanged += (s, e) => order.Add("property");
            child.ModelChanged += (s, e) => order.Add("model");

            parent.Children.Add(child);
            child.Name = "x";
            parent.Children.Remove(child);
            child.Name = "y";

            // Expected: the Add with the collection as sender, the "x" edit with the child as
            // sender, the Remove with the collection again; nothing for "y" after removal.
            Assert.Equal(new object[] { parent.Children, child, parent.Children }, seen);
            // Per Name change, the child's PropertyChanged fires first and its ModelChanged
            // second.
            Assert.Equal(new[] { "property", "model", "property", "model" }, order);
        }

        [Fact]
        public void AReplacedChildStopsBubblingAndItsReplacementStarts()
        {
            var parent = new SimpleWatermark();
            SimpleWatermark first = new SimpleWatermark(), second = new SimpleWatermark();
            parent.Children.Add(first);
            var seen = new List<object>();
            parent.ModelChanged += (s, e) => seen.Add(s);

            parent.Children[0] = second;
            first.Name = "x";
            second.Name = "y";

            // Setting index 0 reports the collection once; afterwards only second's edit reaches
            // the parent, since first was unhooked.
            Assert.Equal(new object[] { parent.Children, second }, seen);
        }
    }
}
