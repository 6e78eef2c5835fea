// Stand-in for the framework's saved settings: the [SettingsName] properties of a class, kept per theme and scope for the application's run.
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Map.IM.Forms;

namespace Autodesk.Map.IM.Settings
{
    public abstract class SaveRestoreSettings
    {
        /// <summary>Saved values: (theme, scope) -> property name -> value.</summary>
        private static readonly Dictionary<string, Dictionary<string, object>> Saved = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>A settings object with the values last saved for its theme and scope (its defaults when none were).</summary>
        protected static T GetInstance<T>(Document document, Dependency dependency) where T : SaveRestoreSettings, new()
        {
            T settings = new T();
            lock (Saved)
            {
                Dictionary<string, object> values;
                if (Saved.TryGetValue(settings.Key(dependency), out values))
                {
                    foreach (PropertyInfo property in SettingProperties(typeof(T)))
                    {
                        object value;
                        if (values.TryGetValue(property.Name, out value))
                        {
                            property.SetValue(settings, value, null);
                        }
                    }
                }
            }

            return settings;
        }

        /// <summary>Saves the [SettingsName] properties for the scope.</summary>
        public void Save(Dependency dependency)
        {
            var values = new Dictionary<string, object>();
            foreach (PropertyInfo property in SettingProperties(GetType()))
            {
                values[property.Name] = property.GetValue(this, null);
            }

            lock (Saved)
            {
                Saved[Key(dependency)] = values;
            }
        }

        private string Key(Dependency dependency)
        {
            var thema = (SettingsThemaNameAttribute)Attribute.GetCustomAttribute(GetType(), typeof(SettingsThemaNameAttribute));
            return (thema == null ? GetType().FullName : thema.Name) + "|" + dependency;
        }

        private static IEnumerable<PropertyInfo> SettingProperties(Type type)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (property.IsDefined(typeof(SettingsNameAttribute), true) && property.CanRead && property.CanWrite)
                {
                    yield return property;
                }
            }
        }
    }
}
