/*
 * Base class for symbol-definition model objects. It turns each object into an XML string and
 * passes change notices up a tree of such objects. ToXml builds a document whose root element is
 * named after the runtime type. Each subclass fills that root through AddToDom, using AddElement
 * for values and AddChild to recurse into member objects. A property change raises PropertyChanged
 * and then ModelChanged. A collection wired to OnCollectionChanged subscribes to its items'
 * ModelChanged, so a change deep in the tree reaches the top object's ModelChanged.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.IO;
using System.Collections.Specialized;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// Description of SymbolDefinitionObject.
    /// </summary>
	public abstract class SymbolDefinitionObject : INotifyPropertyChanged
	{
        public SymbolDefinitionObject()
        {
            // The virtual hook runs from the base constructor, so an override executes before the
            // derived constructor body. It can rely on derived field initializers but not on
            // fields set in that body.
            InitializeComplexMembers();
        }

        public SymbolDefinitionObject(XmlNode node)
        {
            InitializeComplexMembers();
        }

        public string ToXml()
        {
            XmlDocument p_Dom = new XmlDocument();
            // This calls object.ToString non-virtually, so any ToString override in a subclass is
            // bypassed and the runtime type's full name comes back. For example, "a.b.Marker"
            // becomes "Marker" after the Substring below, giving a root element named Marker.
            string p_strSteerType = base.ToString();
            p_strSteerType = p_strSteerType.Substring(p_strSteerType.LastIndexOf('.') + 1);
            XmlElement p_refDom = p_Dom.CreateElement(p_strSteerType, "");
            p_Dom.AppendChild(p_refDom);

            // The subclass writes all of its content beneath the root created here.
            this.AddToDom(p_Dom, p_refDom);

            StringWriter p_StringWriter = new StringWriter();
            XmlTextWriter p_xmlTextWriter = new XmlTextWriter(p_StringWriter);
            p_Dom.WriteTo(p_xmlTextWriter);
            return p_StringWriter.ToString();
        }

        public abstract void AddToDom(XmlDocument doc, XmlElement node);

        public abstract SymbolDefinitionObject Clone();

        /// <summary>
        /// Writes a value as a child element of the node.
        /// </summary>
        protected static void AddElement(XmlDocument doc, XmlElement node, string name, string value)
        {
            // A null value produces an empty element rather than being left out.
            node.AppendChild(doc.CreateElement(name)).InnerText = value ?? string.Empty;
        }

        /// <summary>
        /// Writes a member object as a child element of the node; a null member is left out.
        /// </summary>
        protected static void AddChild(XmlDocument doc, XmlElement node, string name, SymbolDefinitionObject child)
        {
            if (child == null)
                return;
            XmlElement element = doc.CreateElement(name);
            node.AppendChild(element);
            child.AddToDom(doc, element);
        }

        protected void OnPropertyChanged(string info)
        {
            PropertyChangedEventArgs args = new PropertyChangedEventArgs(info);

            // PropertyChanged is raised first, then ModelChanged with the same args, so listeners
            // on either event hear every property change.
            if (this.internalPropertyChanged != null)
                this.internalPropertyChanged(this, args);

            if (this.internalModelChanged != null)
            {
                internalModelChanged(this, args);
            }
        }

        /// <summary>
        /// Allow derived classes to initialize any complex internal
        /// members after they have been created
        /// </summary>
        protected virtual void InitializeComplexMembers()
        {
        }

        protected void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Hook up/unhook child model's change events
            if (args.NewItems != null)
            {
                // Each added item must be a SymbolDefinitionObject, since any other type throws an
                // invalid cast. Subscribing lets a change inside an item bubble up to this
                // object's ModelChanged.
                foreach (SymbolDefinitionObject model in args.NewItems)
                {
                    model.ModelChanged += new EventHandler(OnChildModelChanged);
                }
            }
            if (args.OldItems != null)
            {
                foreach (SymbolDefinitionObject model in args.OldItems)
                {
                    // A new delegate to the same method and target compares equal to the one added
                    // above, so Remove finds and drops it.
                    model.ModelChanged -= new EventHandler(OnChildModelChanged);
                }
            }

            if (this.internalModelChanged != null)
            {
                // This forwards with the collection as sender, not this object.
                internalModelChanged(sender, args);
            }
        }

		protected void OnChildModelChanged(object sender, EventArgs args)
		{
            if (this.internalModelChanged != null)
            {
                // The child stays as sender, so listeners higher up can tell which object changed.
                internalModelChanged(sender, (EventArgs)args);
            }
		}

       public event EventHandler ModelChanged
       {
           add
           {
               EventHandler preHandler;
               EventHandler tempHandler = this.internalModelChanged;
               // This is a lock-free subscribe. It combines the handler with the current list and
               // swaps it in only if no other thread changed the field meanwhile; otherwise it
               // retries with the value CompareExchange returned.
               do
               {
                   preHandler = tempHandler;
                   EventHandler newHandler = (EventHandler)System.Delegate.Combine(preHandler, value);
                   tempHandler = System.Threading.Interlocked.CompareExchange(ref this.internalModelChanged, newHandler, preHandler);
               }while (tempHandler != preHandler);
           }
           remove
           {
               EventHandler preHandler;
               EventHandler tempHandler = this.internalModelChanged;
               do
               {
                   preHandler = tempHandler;
                   // This is the same retry loop as add, using Remove instead of Combine.
                   EventHandler newHandler = (EventHandler)System.Delegate.Remove(preHandler, value);
                   tempHandler = System.Threading.Interlocked.CompareExchange(ref this.internalModelChanged, newHandler, preHandler);
               }while (tempHandler != preHandler);
           }
       }

        /// <summary>
        /// Backing delegate for ModelChanged, invoked directly by the methods above; it is null
        /// while nobody listens.
        /// </summary>
        private EventHandler internalModelChanged;

        /// <summary>
        /// This uses the same compare-exchange loops as ModelChanged, over its own backing field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler preHandler;
                PropertyChangedEventHandler tempHandler = this.internalPropertyChanged;
                do
                {
                    preHandler = tempHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)System.Delegate.Combine(preHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange(ref this.internalPropertyChanged, newHandler, preHandler);
                }while (tempHandler != preHandler);
            }
            remove
            {
                PropertyChangedEventHandler preHandler;
                PropertyChangedEventHandler tempHandler = this.internalPropertyChanged;
                do
                {
                    preHandler = tempHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)System.Delegate.Remove(preHandler, value);
                    tempHandler = System.Threading.Interlocked.CompareExchange(ref this.internalPropertyChanged, newHandler, preHandler);
                }while (tempHandler != preHandler);
            }
        }

        private PropertyChangedEventHandler internalPropertyChanged;
	}
}
