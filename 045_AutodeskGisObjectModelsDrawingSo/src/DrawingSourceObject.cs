namespace Autodesk.Gis.ObjectModels.DrawingSource
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Defines an abstract class for data collection and wraps some common functionality
    /// </summary>
    public abstract class DrawingSourceObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Creates a new DrawingSourceObject
        /// </summary>
        public DrawingSourceObject()
        {
            // This virtual call runs a subclass override before that subclass's constructor body.
            this.InitializeComplexMembers();
        }

        /// <summary>
        /// Creates a new DrawingSourceObject from the given XML node
        /// </summary>
        /// <param name="node">contains data to initialize the new object</param>
        public DrawingSourceObject(XmlNode node)
        {
            this.InitializeComplexMembers();
        }

        /// <summary>
        /// Occurs when a property on this or any 
        /// contained object changes.
        /// </summary>
        public event EventHandler ModelChanged;

        /// <summary>
        /// Occurs when a property on this object changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Encodes this object as an XML string.
        /// </summary>
        /// <returns>The string form of the object.</returns>
        public string ToXml()
        {
            XmlDocument doc = new XmlDocument();
            // base.ToString() calls Object.ToString without virtual dispatch, so the tag is always
            // the runtime type's full name cut after the last dot (for example
            // "Autodesk.Gis.ObjectModels.DrawingSource.Foo" gives "Foo"), even if a subclass
            // overrides ToString.
            string tag = base.ToString().Substring(base.ToString().LastIndexOf('.') + 1);
            XmlElement node = doc.CreateElement(tag, string.Empty);
            doc.AppendChild(node);
            this.AddToDom(doc, node);
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            doc.WriteTo(xmlWriter);
            // The document has no declaration node, so the string starts at the root element.
            return stringWriter.ToString();
        }

        /// <summary>
        /// Adds this object to the DOM.
        /// </summary>
        /// <param name="doc">Document object base.</param>
        /// <param name="node">Document object node.</param>
        public abstract void AddToDom(XmlDocument doc, XmlElement node);

        /// <summary>
        /// Clones this object
        /// </summary>
        /// <returns>A copy of this object</returns>
        public abstract DrawingSourceObject Clone();

        /// <summary>
        /// Raises the PropertyChanged and ModelChanged events
        /// </summary>
        /// <param name="info">The name of the changed property</param>
        protected void OnPropertyChanged(string info)
        {
            PropertyChangedEventArgs args = new PropertyChangedEventArgs(info);
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, args);
            }

            if (this.ModelChanged != null)
            {
                // ModelChanged carries PropertyChangedEventArgs here, so a handler can cast to
                // read the property name.
                this.ModelChanged(this, args);
            }
        }
 
        /// <summary>
        /// Initializes the complex members of the inheritor's class.
        /// </summary>
        protected virtual void InitializeComplexMembers()
        {
        }

        /// <summary>
        /// Monitors the 
        /// NotifyCollectionChanged event and forwards all events
        /// to the ModelChanged event. Added items are watched
        /// for their ModelChanged event, removed items are released;
        /// a replacement does both.
        /// </summary>
        /// <param name="sender">Changed event sender.</param>
        /// <param name="args">Changed event arguments.</param>
        protected void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.NewItems != null)
            {
                // Every added item must be a DrawingSourceObject, or the cast throws
                // InvalidCastException.
                foreach (DrawingSourceObject item in args.NewItems)
                {
                    item.ModelChanged += new EventHandler(this.OnChildModelChanged);
                }
            }
            if (args.OldItems != null)
            {
                foreach (DrawingSourceObject item in args.OldItems)
                {
                    // A new delegate still unsubscribes, because delegates compare equal when
                    // their target and method match.
                    item.ModelChanged -= new EventHandler(this.OnChildModelChanged);
                }
            }
       
            // A Reset names no items, so its subscriptions are left unchanged and the event is only
            // forwarded.
            if (this.ModelChanged != null)
            {
                // The sender here is the collection and the args are
                // NotifyCollectionChangedEventArgs, so ModelChanged handlers must not assume one
                // sender or args type.
                this.ModelChanged(sender, args);
            }
        }

        /// <summary>
        /// Monitors the ModelChanged event
        /// of the contained objects
        /// and forwards all events to the ModelChanged
        /// event.
        /// </summary>
        /// <param name="sender">Changed event sender.</param>
        /// <param name="args">Changed event arguments.</param>
        protected void OnChildModelChanged(object sender, EventArgs args)
        {
            if (this.ModelChanged != null)
            {
                // The original child sender is passed on, so listeners up the chain see the object
                // that changed.
                this.ModelChanged(sender, args);
            }
        }
    }
}
