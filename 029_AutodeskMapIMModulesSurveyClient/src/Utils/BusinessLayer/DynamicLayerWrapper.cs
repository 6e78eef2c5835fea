using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using System.Reflection;
using ComponentModelAlias = System.ComponentModel;
using Autodesk.Map.IM.Tools.DataValidation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    /// <summary>
    /// Wrapper object for providing a user-defined PropertyDescriptor for the wrapped object with the ability to create a PreSetValue event
    /// for the object property being changed.
    /// </summary>
    public class DynamicLayerWrapper : ComponentModelAlias.ICustomTypeDescriptor,
                                       ComponentModelAlias.INotifyPropertyChanged,
                                       Tools.DataValidation.BusinessClassBase.IValidationRuleProvider
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, so the validation members below
        /// can use it without a null check.
        /// </summary>
        private StateObject wrappedObject = null;
        /// <summary>
        /// Built on first request by GetProperties and then reused, so every caller shares the same
        /// descriptor instances.
        /// </summary>
        private PropertyDescriptorCollection descriptors = null;
        /// <summary>
        /// Holds the PreSetValue subscribers; each descriptor calls OnSetValue, which forwards to
        /// this list before any value is written.
        /// </summary>
        private PropertyCancelEventHandler onSetValue = null;
        private PropertyChangedEventHandler propertyChanged = null;
        /// <summary>
        /// True while this wrapper is subscribed to the wrapped object's PropertyChanged. It keeps
        /// the wrapper from subscribing twice when several listeners attach.
        /// </summary>
        private bool propChangedAdd = false;

        /// <summary>
        /// This delegate is for the PreSetValue event handlers.
        /// </summary>
        public delegate void PropertyCancelEventHandler(object sender, PropertyCancelEventArgs e);

        /// <summary>
        /// Event that triggers before setting one of the object's properties.
        /// </summary>
        public event PropertyCancelEventHandler PreSetValue
        {
            add
            {
                onSetValue += value;
            }
            remove
            {
                onSetValue -= value;
            }
        }

        /// <summary>
        /// Get the wrapped object.
        /// </summary>
        public StateObject WrappedObject
        {
            get
            {
                return wrappedObject;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wrappedObject">Object to wrap.</param>
        public DynamicLayerWrapper(StateObject wrappedObject)
            : base()
        {
            // A null wrapped object would make every descriptor and validation member fail later,
            // so it is rejected here.
            if (wrappedObject == null)
            {
                throw new ArgumentNullException("wrappedObject");
            }

            this.wrappedObject = wrappedObject;
        }

        /// <summary>
        /// Returns the properties for this instance of a component.
        /// </summary>
        /// <returns>A <see cref="T:System.ComponentModel.AttributeCollection"/> that represents the properties for this component instance.</returns>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// Returns the class name of this instance of a component.
        /// </summary>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        /// <summary>
        /// Returns the name of this instance of a component.
        /// </summary>
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Returns a type converter for this instance of a component.
        /// </summary>
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        /// <summary>
        /// Returns the default event for this instance of a component.
        /// </summary>
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        /// <summary>
        /// Returns the default property for this instance of a component.
        /// </summary>
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        /// <summary>
        /// Returns an editor of the specified type for this instance of a component.
        /// </summary>
        /// <param name="editorBaseType">A <see cref="T:System.Type"/> that represents the editor for this object.</param>
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <summary>
        /// Returns the events for this instance of a component using the specified attribute array as a filter.
        /// </summary>
        /// <param name="attributes">An array of type <see cref="T:System.Attribute"/> that is used as a filter.</param>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        /// <summary>
        /// Returns the events for this instance of a component.
        /// </summary>
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Returns the properties for this instance of a component using the attribute array as a filter.
        /// </summary>
        /// <param name="attributes">An array of type
        /// <see cref="T:System.Attribute"/> that is used as a filter.</param>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored. The same cached collection is returned for any
            // filter, including an empty array.
            if (descriptors == null)
            {
                descriptors = PresetEventPropertyDescriptor.CreatePreSetEventPropertyDescriptorCollection(this);
            }

            return descriptors;
        }

        /// <summary>
        /// Returns the properties for this instance of a component.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(new Attribute[] { });
        }

        /// <summary>
        /// Returns an object that contains the property described by the specified property descriptor.
        /// </summary>
        /// <param name="pd">A <see cref="T:System.ComponentModel.PropertyDescriptor"/> that represents the property whose owner is to be found.</param>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Returning the wrapper, not the wrapped object, means descriptors receive the wrapper
            // as their component. GetWrappedComponent depends on this and otherwise throws.
            return this;
        }

        /// <summary>
        /// Event to handle the setting of a property for the wrapper object.  This is called before the wrapped object's setter is called.
        /// </summary>
        internal void OnSetValue(object sender, PropertyCancelEventArgs e)
        {
            // The wrapper is passed as sender, whatever sender the descriptor supplied. A handler
            // that sets e.Cancel stops the write.
            if (onSetValue != null)
            {
                onSetValue(this, e);
            }
        }

        /// <summary>
        /// Indicates all validation errors.
        /// </summary>
        public bool AllValidationErrors
        {
            get
            {
                // These casts assume the wrapped object derives from the validation provider
                // types. Any other StateObject throws InvalidCastException here.
                return ((Tools.DataValidation.ValidationBaseProvider)wrappedObject).AllValidationErrors;
            }
            set
            {
                ((Tools.DataValidation.ValidationBaseProvider)wrappedObject).AllValidationErrors = value;
            }
        }

        /// <summary>
        /// Return a collection of custom validation error rules, if any.
        /// </summary>
        public ICollection<ValidationRule> GetValidationRules(string methodName)
        {
            return ((Tools.DataValidation.ValidationBaseProvider)wrappedObject).GetValidationRules(methodName);
        }

        /// <summary>
        /// Indicates whether the business class is valid or not using IDataErrorInfo Error property.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return ((Tools.DataValidation.ValidationBase)wrappedObject).IsValid;
            }
        }

        /// <summary>
        /// A collection of validation errors.
        /// </summary>
        public ICollection<ValidationError> ValidationErrors
        {
            get
            {
                return ((Tools.DataValidation.ValidationBaseProvider)wrappedObject).ValidationErrors;
            }
        }

        /// <summary>
        /// Signals the wrapper's dependents that a property was changed in the wrapped object.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // The handler is added to the local list first; the wrapper subscribes to the
                // wrapped object only once, however many listeners attach.
                propertyChanged += value;

                if (!propChangedAdd)
                {
                    // If the wrapped object does not raise PropertyChanged, no changes are
                    // forwarded, but the flag is still set.
                    if (wrappedObject is ComponentModelAlias.INotifyPropertyChanged)
                    {
                        ((ComponentModelAlias.INotifyPropertyChanged)wrappedObject).PropertyChanged += OnPropertyChanged;
                    }

                    propChangedAdd = true;
                }
            }
            remove
            {
                propertyChanged -= value;

                // The wrapper unsubscribes from the wrapped object only after the last listener is
                // gone, so the wrapped object does not keep an idle wrapper referenced.
                if (propChangedAdd && (propertyChanged == null))
                {
                    if (wrappedObject is ComponentModelAlias.INotifyPropertyChanged)
                    {
                        ((ComponentModelAlias.INotifyPropertyChanged)wrappedObject).PropertyChanged -= OnPropertyChanged;
                    }

                    propChangedAdd = false;
                }
            }
        }

        /// <summary>
        /// Signals the wrapper's dependents that a property was changed in the wrapped object.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (propertyChanged != null)
            {
                // The wrapper is raised as sender, so bindings on the wrapper see the change as
                // their own.
                propertyChanged(this, e);
            }
        }
    }

    /// <summary>
    /// Wrapper PropertyDescriptor with Preset events for the wrapped object.
    /// </summary>
    public class PresetEventPropertyDescriptor : PropertyDescriptor
    {
        private string displayName = null;
        private PropertyDescriptor originalPropertyDescriptor = null;
        /// <summary>
        /// Static and fixed, so every descriptor reports the wrapper type as its component type,
        /// not the wrapped object's type.
        /// </summary>
        private static Type componentType = typeof(DynamicLayerWrapper);
        private DynamicLayerWrapper.PropertyCancelEventHandler onSetValue = null;

        /// <summary>
        /// Component's overriden type.
        /// </summary>
        public override Type ComponentType
        {
            get { return componentType; }
        }

        internal PresetEventPropertyDescriptor(PropertyDescriptor descriptor,
                                               DynamicLayerWrapper wrapperObject)
            : base(descriptor.Name, null)
        {
            if (wrapperObject == null)
            {
                throw new ArgumentNullException("wrappedObject");
            }

            this.originalPropertyDescriptor = descriptor;
            // Each descriptor is bound to the wrapper it was built for, so SetValue always
            // notifies that wrapper's subscribers, whatever component is passed in.
            this.onSetValue += wrapperObject.OnSetValue;
        }

        public override bool CanResetValue(object component)
        {
            return originalPropertyDescriptor.CanResetValue(GetWrappedComponent(component));
        }

        public override object GetValue(object component)
        {
            return originalPropertyDescriptor.GetValue(GetWrappedComponent(component));
        }

        public override bool IsReadOnly
        {
            get { return originalPropertyDescriptor.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return originalPropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            originalPropertyDescriptor.ResetValue(GetWrappedComponent(component));
        }

        public override void SetValue(object component, object value)
        {
            // A new args object is created on each call, so a cancel from an earlier write never
            // carries over.
            PropertyCancelEventArgs e = new PropertyCancelEventArgs(this.originalPropertyDescriptor.Name);

            if (this.onSetValue != null)
            {
                // The sender is null here, but OnSetValue replaces it with the wrapper before
                // handlers run.
                this.onSetValue(null, e);
            }

            // The wrapped object's setter runs only when no handler cancelled. A cancelled write
            // leaves the value unchanged and raises no error.
            if (!e.Cancel)
            {
                originalPropertyDescriptor.SetValue(GetWrappedComponent(component), value);
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return originalPropertyDescriptor.ShouldSerializeValue(GetWrappedComponent(component));
        }

        /// <summary>
        /// Allows developer to set a different display name for the property.
        /// By default, it returns the property's name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // Null means SetDisplayName was never called. Setting null again restores the base
                // display name.
                if (displayName == null)
                {
                    return base.DisplayName;
                }
                else
                {
                    return displayName;
                }
            }
        }

        public override string Name
        {
            get
            {
                return originalPropertyDescriptor.Name;
            }
        }

        /// <summary>
        /// Following the Designer Architecture guidelines, allows developer to set a different display name.
        /// </summary>
        public void SetDisplayName(string name)
        {
            this.displayName = name;
        }

        private object GetWrappedComponent(object component)
        {
            // Every read and write must go through a DynamicLayerWrapper. Any other component, or
            // null, throws.
            DynamicLayerWrapper wrapperObject = component as DynamicLayerWrapper;

            if (wrapperObject == null)
            {
                throw new System.Reflection.TargetInvocationException(null);
            }

            return wrapperObject.WrappedObject;
        }

        internal static PropertyDescriptorCollection CreatePreSetEventPropertyDescriptorCollection(DynamicLayerWrapper wrapperObject)
        {
            if (wrapperObject == null)
            {
                throw new ArgumentNullException("wrapperObject");
            }

            List<PropertyDescriptor> list = new List<PropertyDescriptor>();
            PresetEventPropertyDescriptor wrapper = null;

            // Properties are read from the wrapped object's runtime type, not its declared type,
            // so subclass properties are included.
            foreach (PropertyDescriptor desc in TypeDescriptor.GetProperties(wrapperObject.WrappedObject.GetType()))
            {
                wrapper = new PresetEventPropertyDescriptor(desc, wrapperObject);
                list.Add(wrapper);
            }

            return new PropertyDescriptorCollection(list.ToArray());
        }
    }

    /// <summary>
    /// Event arguments, extention of System.Component.CanceEventArgs.
    /// </summary>
    public class PropertyCancelEventArgs : ComponentModelAlias.CancelEventArgs
    {
        private string propertyName;

        public PropertyCancelEventArgs(string propertyName)
        {
            this.propertyName = propertyName;
        }

        public string PropertyName
        {
            get
            {
                return this.propertyName;
            }
        }
    }

    /// <summary>
    /// DynamicLayerWrapper utilities.
    /// </summary>
    internal class DynamicLayerWrapperUtil
    {
        /// <summary>
        /// Updates the target of the text box's Text binding.
        /// Only unit decorated text box requires this special treatment right now. 
        /// </summary>
        /// <param name="textBox"></param>
        internal static void UpdateTextBoxTarget(TextBox textBox)
        {
            if (textBox != null)
            {
                BindingExpression expression = null;

                //if the textbox is inside a decorator, we need to update the text of the decorator instead.
                if (textBox.Parent is CustomControls.Unit.UnitDecorator)
                {
                    CustomControls.Unit.UnitDecorator decorator = textBox.Parent as CustomControls.Unit.UnitDecorator;

                    if (decorator != null)
                    {
                        // For a text box inside a unit decorator, the decorator's RawValue binding
                        // is refreshed instead of the text box's Text binding.
                        expression = decorator.GetBindingExpression(CustomControls.Unit.UnitDecorator.RawValueProperty);

                        if (expression != null)
                        {
                            expression.UpdateTarget();
                            // Returns at once so the Text binding is not refreshed a second time.
                            // If the decorator has no RawValue binding, nothing is refreshed,
                            // because expression stays null.
                            return;
                        }
                    }
                }
                else
                {
                    expression = textBox.GetBindingExpression(TextBox.TextProperty);
                }

                if (expression != null)
                {
                    expression.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// Updates the target of the combo box's SelectedItem (or SelectedValue) binding.
        /// </summary>
        /// <param name="comboBox"></param>
        internal static void UpdateComboBoxTarget(ComboBox comboBox)
        {
            if (comboBox != null)
            {
                // SelectedValue takes precedence; SelectedItem is refreshed only when no
                // SelectedValue binding exists.
                BindingExpression expression = comboBox.GetBindingExpression(Selector.SelectedValueProperty) ??
                                               comboBox.GetBindingExpression(Selector.SelectedItemProperty);

                if (expression != null)
                {
                    expression.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// Updates the target of the check box's IsChecked binding.
        /// </summary>
        internal static void UpdateCheckBoxTarget(CheckBox checkBox)
        {
            if (checkBox != null)
            {
                BindingExpression expression = checkBox.GetBindingExpression(ToggleButton.IsCheckedProperty);

                if (expression != null)
                {
                    expression.UpdateTarget();
                }
            }
        }
    }
}
