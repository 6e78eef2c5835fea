/*
 * Base class for watermark definition model objects that can write themselves to XML and report
 * changes. Subclasses fill an XML element through AddToDom, and ToXml wraps that element in a new
 * document named after the runtime class. Property changes raise both PropertyChanged and
 * ModelChanged with the same arguments. Child collections hook OnCollectionChanged so each child's
 * ModelChanged is forwarded upward, and a listener on the root sees changes anywhere in the tree,
 * with the changed child kept as sender.
 */
using System;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;

namespace Autodesk.Gis.ObjectModels.WatermarkDefinition
{
	/// <summary>
	/// WatermarkDefinitionObject
	/// </summary>
	public abstract class WatermarkDefinitionObject : INotifyPropertyChanged
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public WatermarkDefinitionObject()
		{
			// Both constructors call this, so an override runs before the derived constructor's
			// body.
			InitializeComplexMembers();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public WatermarkDefinitionObject(XmlNode node)
		{
			InitializeComplexMembers();
		}

		public abstract void AddToDom(XmlDocument doc, XmlElement node);

		public abstract WatermarkDefinitionObject Clone();

        public event EventHandler ModelChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public string ToXml()
        {
			XmlDocument doc = new XmlDocument();
			// base.ToString() is object's, so it gives the full runtime type name, and the text
			// after the last dot keeps the simple name, e.g. A.B.Mark becomes Mark.
			String name = base.ToString().Substring(base.ToString().LastIndexOf('.') + 1);
			XmlElement e = doc.CreateElement(name, "");
			doc.AppendChild(e);
			AddToDom(doc, e);
			var builder = new StringWriter();
			var xmlTextWriter = new XmlTextWriter(builder);
			doc.WriteTo(xmlTextWriter);
			return builder.ToString();
        }

        protected void OnPropertyChanged(string info)
        {
            PropertyChangedEventArgs e = new PropertyChangedEventArgs(info);
            if (PropertyChanged != null) 
            {
				PropertyChanged(this, e);            
			}
            if (ModelChanged != null) 
            {
				ModelChanged(this, e);            
			}
        }

        protected virtual void InitializeComplexMembers()
        {
        }

        protected void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
			if (args.NewItems != null)
			{
			    // Each added item must be a WatermarkDefinitionObject or the cast throws;
			    // subscribing lets its changes bubble up.
			    foreach (WatermarkDefinitionObject item in args.NewItems)
			    {
			        item.ModelChanged += OnChildModelChanged;
			    }
			}
			if (args.OldItems != null)
			{
			    foreach (WatermarkDefinitionObject item in args.OldItems)
			    {
			        item.ModelChanged -= OnChildModelChanged;
			    }
			}

            if (ModelChanged != null)
            {
                // The collection's sender and args are forwarded, not this object.
                ModelChanged(sender, args);
            }
        }
        protected void OnChildModelChanged(object sender, EventArgs args)
        {
            if (ModelChanged != null)
            {
                ModelChanged(sender, args);
            }
        }
    }
}
