/*
 * A configurable item with a fixed original name, an editable display name and a shown flag, read
 * from and written to XML attributes. Renames go through the Name setter: an empty value falls
 * back to the original name, and '&', '%' and '$' are stripped. A changed result is offered to
 * PreRename handlers; if they cancel, the handler's reason goes out through RenameCancelled and
 * the old name stays. Otherwise the new name is stored and PropertyChanged fires. Derived classes
 * build on the protected XML constructor, SerializeTo, ApplyPublishReconfigurableItem and
 * IsEquivalent, so their overrides of Name and IsShown take part in applying templates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Runtime.CompilerServices;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish
{
    public class PublishReconfigurableItem : PublishConfigurationItem
    {
        /// <summary>
        /// Synchronized accessors lock on the instance, so subscribing and unsubscribing from
        /// several threads cannot lose a handler.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler PreRename
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.mPreRename = (System.ComponentModel.CancelEventHandler)Delegate.Combine(this.mPreRename, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.mPreRename = (System.ComponentModel.CancelEventHandler)Delegate.Remove(this.mPreRename, value);
            }
        }
        /// <summary>
        /// All handlers share one argument object in subscription order, so a later handler sees,
        /// and can reset, the Cancel flag set by an earlier one.
        /// </summary>
        protected void raise_PreRename(object value0, System.ComponentModel.CancelEventArgs value1)
        {
            if (this.mPreRename != null)
            {
                this.mPreRename(value0, value1);
            }
        }
        public event EventHandler<RenameCancelledEventArgs> RenameCancelled
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.mRenameCancelled = (EventHandler<RenameCancelledEventArgs>)Delegate.Combine(this.mRenameCancelled, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.mRenameCancelled = (EventHandler<RenameCancelledEventArgs>)Delegate.Remove(this.mRenameCancelled, value);
            }
        }
        /// <summary>
        /// Raises RenameCancelled only when at least one listener is subscribed; with none the
        /// delegate is null and nothing happens.
        /// </summary>
        protected void raise_RenameCancelled(object value0, RenameCancelledEventArgs value1)
        {
            if (this.mRenameCancelled != null)
            {
                this.mRenameCancelled(value0, value1);
            }
        }
        /// <summary>
        /// Highest Version this class reads; it is written on every serialize.
        /// </summary>
        private static int VERSION = 1;
        private System.ComponentModel.CancelEventHandler mPreRename;
        private EventHandler<RenameCancelledEventArgs> mRenameCancelled;
        private string mName;
        private string mOriginalName;
        private bool mIsShown;
        
        /// <summary>
        /// Protected so that only derived classes, which add their own attributes and version
        /// checks, build items from XML.
        /// </summary>
        protected PublishReconfigurableItem(XmlElement element)
        {
            this.mIsShown = false;
            string text = element.GetAttribute("Version");
            // A missing Version is accepted; a larger one, such as "2" against 1, throws
            // FormatException.
            if (!string.IsNullOrEmpty(text))
            {
                int num = XmlUtil.GetInt(text);
                if (num > PublishReconfigurableItem.VERSION)
                {
                    throw new FormatException(string.Format(Resources.PublishItem_BigVersion, num, PublishReconfigurableItem.VERSION));
                }
            }
            text = element.GetAttribute("OriginalName");
            // OriginalName is required, and a missing or empty value throws ArgumentException, so
            // every item read from XML has a non-empty original name.
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException(Resources.PublishReconfigurableName_NullOriginalName);
            }
            this.mOriginalName = text;
            string name = element.GetAttribute("Name");
            // With no Name attribute the display name falls back to the original, so OriginalName
            // "ROADS" alone gives Name "ROADS".
            if (string.IsNullOrEmpty(name))
            {
                this.mName = this.mOriginalName;
            }
            else
            {
                this.mName = name;
            }
            text = element.GetAttribute("IsShown");
            // IsShown is optional and defaults to false; when present it must parse as a Boolean.
            if (!string.IsNullOrEmpty(text))
            {
                this.mIsShown = XmlUtil.GetBoolean(text);
            }
        }

        public PublishReconfigurableItem(string originalName)
        {
            this.mIsShown = false;
            // Rejects the empty string too, which keeps the original name non-empty, the same rule
            // the XML constructor enforces.
            if (string.IsNullOrEmpty(originalName))
            {
                throw new ArgumentNullException("originalName");
            }
            this.mOriginalName = originalName;
            this.mName = originalName;
        }

        public virtual string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                string text;
                // Null or empty resets the display name to the original name, so setting "" on an
                // item whose original is "Parcels" renames it back to "Parcels".
                if (string.IsNullOrEmpty(value))
                {
                    text = this.mOriginalName;
                }
                else
                {
                    text = value;
                }
                // Strips the three characters one after another, so "R&D 50%$" becomes "RD 50"; a
                // value made only of these characters ends up as an empty name.
                string cleanedName = text;
                if (text.Contains("&"))
                {
                    cleanedName = text.Replace("&", string.Empty);
                }
                if (cleanedName.Contains("%"))
                {
                    cleanedName = cleanedName.Replace("%", string.Empty);
                }
                if (cleanedName.Contains("$"))
                {
                    cleanedName = cleanedName.Replace("$", string.Empty);
                }
                // Comparison happens after cleaning, so "RD 50&" on an item already named "RD 50"
                // raises neither PreRename nor PropertyChanged.
                if (!string.Equals(this.mName, cleanedName, StringComparison.InvariantCulture))
                {
                    // Handlers receive both the current and the cleaned new name, so they can
                    // decide on the value that would actually be stored.
                    RenamingEventArgs renamingEventArgs = new RenamingEventArgs(this.mName, cleanedName);
                    if (this.mPreRename != null)
                    {
                        this.mPreRename(this, renamingEventArgs);
                    }
                    // On cancel the name stays, no PropertyChanged is raised, and the reason
                    // passed on is null unless a handler set one.
                    if (renamingEventArgs.Cancel)
                    {
                        RenameCancelledEventArgs e = new RenameCancelledEventArgs(renamingEventArgs.CancelReason);
                        if (this.mRenameCancelled != null)
                        {
                            this.mRenameCancelled(this, e);
                        }
                        return;
                    }
                    // The field is updated before notifying, so PropertyChanged listeners reading
                    // Name see the new value.
                    this.mName = cleanedName;
                    base.InvokePropertyChanged("Name");
                }
            }
        }

        public string OriginalName
        {
            get
            {
                return this.mOriginalName;
            }
        }

        public virtual bool IsShown
        {
            get
            {
                return this.mIsShown;
            }
            set
            {
                // Notifies only on an actual change, so assigning the current value is silent.
                if (this.mIsShown != value)
                {
                    this.mIsShown = value;
                    base.InvokePropertyChanged("IsShown");
                }
            }
        }

        /// <summary>
        /// Always writes all four attributes, so a round trip through the XML constructor restores
        /// the same name, original name and shown flag.
        /// </summary>
        protected void SerializeTo(XmlElement element)
        {
            element.SetAttribute("Version", XmlUtil.GetString(PublishReconfigurableItem.VERSION));
            element.SetAttribute("Name", this.mName);
            element.SetAttribute("OriginalName", this.mOriginalName);
            element.SetAttribute("IsShown", XmlUtil.GetString(this.mIsShown));
        }

        /// <summary>
        /// Applies Name before IsShown through the virtual setters; a cancelled rename does not
        /// stop IsShown being applied, but an IsShown override that throws leaves the new name
        /// already in place.
        /// </summary>
        protected void ApplyPublishReconfigurableItem(PublishReconfigurableItem applyTemplate)
        {
            this.Name = applyTemplate.Name;
            this.IsShown = applyTemplate.IsShown;
        }

        /// <summary>
        /// Compares shown flag, name and original name, treating null and empty as equal and using
        /// invariant-culture comparison for non-empty strings.
        /// </summary>
        protected bool IsEquivalent(PublishReconfigurableItem config)
        {
            if (null == config)
            {
                return false;
            }
            if (this.mIsShown != config.mIsShown)
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.mName))
            {
                if (!string.IsNullOrEmpty(config.mName))
                {
                    return false;
                }
            }
            else if (!string.Equals(this.mName, config.mName, StringComparison.InvariantCulture))
            {
                return false;
            }
            // Both constructors reject an empty original name, but the comparison still counts
            // null and empty as a match.
            if (string.IsNullOrEmpty(this.mOriginalName))
            {
                return string.IsNullOrEmpty(config.mOriginalName);
            }

            return string.Equals(this.mOriginalName, config.mOriginalName, StringComparison.InvariantCulture);
        }
    }
}
