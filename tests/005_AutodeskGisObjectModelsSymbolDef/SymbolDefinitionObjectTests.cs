/*
 * Exercises the change bubbling and XML output that a SymbolDefinitionObject subclass inherits,
 * using a minimal SimpleSymbol with one string property and one observable child list. The tests
 * expect ToXml to name the root element after the runtime type. They also expect a parent's
 * ModelChanged to report collection edits, and a child's property changes only while that child
 * sits in the parent's list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Xunit;

namespace Tests.SymbolDefinition
{
    public class SimpleSymbol : SymbolDefinitionObject
    {
        public ObservableCollection<SimpleSymbol> Children;
        private string name;
        public string Name { get { return name; } set { name = value; OnPropertyChanged("Name"); } }

        protected override void InitializeComplexMembers()
        {
            Children = new ObservableCollection<SimpleSymbol>();
            // Hooking the base handler links children to the parent; without it, the tests' child
            // edits would never reach the parent's ModelChanged.
            Children.CollectionChanged += OnCollectionChanged;
        }

        public override void AddToDom(XmlDocument doc, XmlElement node) { node.SetAttribute("name", name); }
        /// <summary>
        /// Copies only Name, not the Children list.
        /// </summary>
        public override SymbolDefinitionObject Clone() { return new SimpleSymbol { Name = name }; }
    }

    public class SymbolDefinitionObjectTests
    {
        [Fact]
        public void ToXmlNamesTheRootAfterTheRuntimeType()
        {
            Assert.Equal("<SimpleSymbol name=\"a\" />", new SimpleSymbol { Name = "a" }.ToXml());
        }

        [Fact]
        public void ChangesBubbleFromChildrenUntilTheyAreRemoved()
        {
            var parent = new SimpleSymbol();
            var child = new SimpleSymbol();
            var seen = new List<object>();
            var order = new List<string>();
            parent.ModelChanged += (s, e) => seen.Add(s);
            child.PropertyChanged += (s, e) => order.Add("property");
            child.ModelChanged += (s, e) => order.Add("model");

            parent.Children.Add(child);
            child.Name = "x";
            parent.Children.Remove(child);
            child.Name = "y";

            // Three events are expected: the Add (sender is the collection), the "x" edit (sender
            // is the child) and the Remove (sender is the collection); the "y" edit after removal
            // adds none.
            Assert.Equal(new object[] { parent.Children, child, parent.Children }, seen);
            // Each Name change raises the child's PropertyChanged before its own ModelChanged.
            Assert.Equal(new[] { "property", "model", "property", "model" }, order);
        }

        [Fact]
        public void AReplacedChildStopsBubblingAndItsReplacementStarts()
        {
            var parent = new SimpleSymbol();
            SimpleSymbol first = new SimpleSymbol(), second = new SimpleSymbol();
            parent.Children.Add(first);
            var seen = new List<object>();
            parent.ModelChanged += (s, e) => seen.Add(s);

            parent.Children[0] = second;
            first.Name = "x";
            second.Name = "y";

            // The index assignment reports the collection as sender, then only second's edit
            // bubbles, because first was unhooked when replaced.
            Assert.Equal(new object[] { parent.Children, second }, seen);
        }
    }
}
