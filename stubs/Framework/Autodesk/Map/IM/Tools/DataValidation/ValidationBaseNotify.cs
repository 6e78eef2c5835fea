// Stand-in for the framework's validating object with change notification: properties are checked by the rule attributes they carry.
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Autodesk.Map.IM.Tools.DataValidation
{
    public abstract class ValidationBaseNotify : ValidationBase, INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>The rule errors of the properties validated so far, by property name.</summary>
        private readonly Dictionary<string, string> propertyErrors = new Dictionary<string, string>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The object's error, or else the first property rule error.</summary>
        public override string Error
        {
            get
            {
                foreach (string error in propertyErrors.Values)
                {
                    return error;
                }

                return null;
            }
        }

        /// <summary>The rule error of the property, after validating it; null when it passes.</summary>
        public string this[string columnName]
        {
            get
            {
                ValidateProperty(columnName);
                string error;
                return propertyErrors.TryGetValue(columnName, out error) ? error : null;
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Checks the property's value against its rule attributes and notifies the change.</summary>
        protected void ValidateProperty(string propertyName)
        {
            PropertyInfo property = GetType().GetProperty(propertyName);
            string error = property == null ? null : ValidationRuleAttribute.Validate(property, property.GetValue(this, null));
            if (error == null)
            {
                propertyErrors.Remove(propertyName);
            }
            else
            {
                propertyErrors[propertyName] = error;
            }

            NotifyPropertyChanged(propertyName);
        }

        /// <summary>Validates every property that carries rule attributes.</summary>
        protected void ValidateAllProperties()
        {
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                if (property.GetIndexParameters().Length == 0 && property.IsDefined(typeof(ValidationRuleAttribute), true))
                {
                    ValidateProperty(property.Name);
                }
            }
        }
    }
}
