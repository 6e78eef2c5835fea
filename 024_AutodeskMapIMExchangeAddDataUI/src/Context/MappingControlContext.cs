using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Autodesk.Gis.Map.Platform.DataExchange;
using Autodesk.Map.IM.Exchange.AddData.Context;
using OSGeo.FDO.Schema;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    /// <summary>
    /// The mapping of one source to the active target, as the mapping controls edit it: a class mapping row per source
    /// class (its target found by name), and the source's mapping schema, which holds a mapping class per checked row
    /// and a mapping property per checked property row.
    /// </summary>
    public class MappingControlContext : ContextBase
    {
        public static readonly RoutedCommand SelectAllCommand = new RoutedCommand("SelectAll", typeof(MappingControlContext));

        public static readonly RoutedCommand DeselectAllCommand = new RoutedCommand("DeselectAll", typeof(MappingControlContext));

        private IAddDataSource _dataSource;
        private IAddDataTarget _activeTarget;
        private FeatureSchema _currentSourceSchema;
        private FeatureSchema _currentTargetSchema;
        private bool _suspendRecalculate;

        public ObservableCollection<FeatureClassMapping> ClassMappings { get; } = new ObservableCollection<FeatureClassMapping>();

        public IEnumerable<FeatureClassMapping> MappingClasses => ClassMappings;

        public FeatureSchemaCollection SourceSchemas { get; private set; }

        public FeatureSchemaCollection TargetSchemas { get; private set; }

        /// <summary>The classes of the current target schema, by description.</summary>
        public IList<ClassDefinition> TargetClasses
        {
            get
            {
                return _currentTargetSchema == null ? new List<ClassDefinition>()
                    : _currentTargetSchema.Classes.OrderBy(c => c.Description).ThenBy(c => c.Name).ToList();
            }
        }

        /// <summary>Whether the mapping edits the values written back too (the source is the merge back source).</summary>
        public bool SupportMergeBack => _dataSource != null && _dataSource.IsMergeBackSource;

        /// <summary>While set, the rows defer rebuilding their lists.</summary>
        public bool SuspendRecalculate
        {
            get { return _suspendRecalculate; }
            set
            {
                if (_suspendRecalculate == value)
                {
                    return;
                }
                _suspendRecalculate = value;
                NotifyChange("SuspendRecalculate");
                RecalculateAvailableTargets = false;
            }
        }

        /// <summary>Set while suspended when a row's target change needs the other rows' lists rebuilt.</summary>
        public bool RecalculateAvailableTargets { get; set; }

        public IAddDataSource DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                SourceSchemas = value == null ? null : value.GetSchemaList();
                NotifyChange("SourceSchemas");
                _currentSourceSchema = SourceSchemas == null ? null
                    : SourceSchemas.Cast<FeatureSchema>().FirstOrDefault(s => value.SchemaMapping != null && s.Name == value.SchemaMapping.SourceSchemaName)
                      ?? SourceSchemas.Cast<FeatureSchema>().FirstOrDefault();
                NotifyChange("CurrentSourceSchema");
                NotifyChange("SupportMergeBack");
                RebuildClassMappings();
            }
        }

        /// <summary>The plug-in the source belongs to.</summary>
        public AddDataSourcePlugIn DataSourcePlugin
        {
            get { return _dataSource == null || PluginManager.Instance == null ? null : PluginManager.Instance.GetSourcePlugin(_dataSource); }
        }

        public IAddDataTarget ActiveTarget
        {
            get { return _activeTarget; }
            set
            {
                if (ReferenceEquals(_activeTarget, value))
                {
                    return;
                }
                _activeTarget = value;
                TargetSchemas = value == null ? null : value.DataModels.FeatureSchemas;
                NotifyChange("TargetSchemas");
                _currentTargetSchema = TargetSchemas == null ? null : TargetSchemas.Cast<FeatureSchema>().FirstOrDefault();
                NotifyChange("CurrentTargetSchema");
                NotifyChange("TargetClasses");
                RebuildClassMappings();
            }
        }

        public FeatureSchema CurrentSourceSchema
        {
            get { return _currentSourceSchema; }
            set
            {
                if (ReferenceEquals(_currentSourceSchema, value))
                {
                    return;
                }
                _currentSourceSchema = value;
                NotifyChange("CurrentSourceSchema");
                RebuildClassMappings();
            }
        }

        /// <summary>Changing the target schema drops the class mappings made for the old one.</summary>
        public FeatureSchema CurrentTargetSchema
        {
            get { return _currentTargetSchema; }
            set
            {
                if (ReferenceEquals(_currentTargetSchema, value))
                {
                    return;
                }
                _currentTargetSchema = value;
                if (_dataSource != null && _dataSource.SchemaMapping != null)
                {
                    foreach (FeatureClassMapping classMapping in ClassMappings)
                    {
                        RemoveClassMapping(classMapping, true);
                    }
                    _dataSource.SchemaMapping = null;
                }
                NotifyChange("CurrentTargetSchema");
                NotifyChange("TargetClasses");
            }
        }

        /// <summary>
        /// A row per class of the current source schema. With a mapping the source has (from a profile), its classes
        /// and properties are mapped as it says; otherwise a row takes the target class of its class's name.
        /// </summary>
        private void RebuildClassMappings()
        {
            ClassMappings.Clear();
            if (_dataSource == null || _currentSourceSchema == null)
            {
                return;
            }
            SuspendRecalculate = true;
            MappingSchema mapping = _dataSource.SchemaMapping;
            foreach (ClassDefinition sourceClass in _currentSourceSchema.Classes)
            {
                var classMapping = new FeatureClassMapping { Parent = this, Source = sourceClass };
                ClassMappings.Add(classMapping);
                MappingClass mappingClass = mapping == null ? null : mapping.MappingClasses.FirstOrDefault(c => c.SourceClassName == sourceClass.Name);
                if (mappingClass != null)
                {
                    classMapping.Target = FindTargetClass(mappingClass.TargetClassName);
                    classMapping.MappingClass = mappingClass;
                    foreach (MappingProperty mappingProperty in mappingClass.MappingProperties)
                    {
                        FeaturePropertyMapping propertyMapping = classMapping.Properties.FirstOrDefault(p => p.Source.Name == mappingProperty.SourcePropertyName);
                        if (propertyMapping != null && classMapping.Target != null)
                        {
                            propertyMapping.IsAutoMapping = true;
                            propertyMapping.Target = classMapping.Target.Properties[mappingProperty.TargetPropertyName];
                            propertyMapping.IsAutoMapping = false;
                            propertyMapping.Expression = mappingProperty.Expression;
                            propertyMapping.TargetExpression = mappingProperty.TargetExpression;
                            propertyMapping.MappingProperty = mappingProperty;
                            propertyMapping.IsChecked = true;
                        }
                    }
                    classMapping.IsChecked = true;
                }
                else
                {
                    classMapping.Target = FindTargetClass(sourceClass.Name);
                }
                classMapping.IsMappingDirty = false;
            }
            SuspendRecalculate = false;
        }

        private ClassDefinition FindTargetClass(string name)
        {
            return _currentTargetSchema == null ? null
                : _currentTargetSchema.Classes.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Puts a mapping class for the row into the source's mapping (made for the current schemas when the source has
        /// none). With <paramref name="autoMapProperties"/>, each source property without target takes the target property of
        /// its name and is checked; then a mapping property is made for each checked row.
        /// </summary>
        public void CreateClassMapping(FeatureClassMapping classMapping, bool autoMapProperties)
        {
            if (classMapping == null || classMapping.Source == null || classMapping.Target == null || _dataSource == null)
            {
                return;
            }
            if (_dataSource.SchemaMapping == null)
            {
                _dataSource.SchemaMapping = new MappingSchema(_currentSourceSchema.Name, _currentTargetSchema == null ? null : _currentTargetSchema.Name);
            }
            if (classMapping.MappingClass == null)
            {
                classMapping.MappingClass = new MappingClass(classMapping.Source.Name, classMapping.Target.Name);
            }
            classMapping.MappingClass.SourceClassName = classMapping.Source.Name;
            classMapping.MappingClass.TargetClassName = classMapping.Target.Name;
            if (!_dataSource.SchemaMapping.MappingClasses.Contains(classMapping.MappingClass))
            {
                _dataSource.SchemaMapping.MappingClasses.Add(classMapping.MappingClass);
            }
            if (autoMapProperties)
            {
                foreach (FeaturePropertyMapping propertyMapping in classMapping.Properties.Where(p => p.Source != null && p.Target == null))
                {
                    PropertyDefinition target = classMapping.Target.Properties.Cast<PropertyDefinition>()
                        .FirstOrDefault(p => string.Equals(p.Name, propertyMapping.Source.Name, StringComparison.OrdinalIgnoreCase));
                    if (target != null)
                    {
                        propertyMapping.IsAutoMapping = true;
                        propertyMapping.Target = target;
                        propertyMapping.IsAutoMapping = false;
                        propertyMapping.IsChecked = true;
                    }
                }
            }
            foreach (FeaturePropertyMapping propertyMapping in classMapping.Properties.Where(p => p.IsChecked == true))
            {
                CreatePropertyMapping(propertyMapping, false);
            }
            _dataSource.SchemaMapping.TargetSchemaName = _currentTargetSchema == null ? null : _currentTargetSchema.Name;
        }

        /// <summary>Takes the row's mapping class out of the source's mapping; with <paramref name="resetProperties"/> its property rows lose their mapping properties too.</summary>
        public void RemoveClassMapping(FeatureClassMapping classMapping, bool resetProperties = false)
        {
            if (classMapping == null || classMapping.MappingClass == null)
            {
                return;
            }
            if (_dataSource != null && _dataSource.SchemaMapping != null)
            {
                _dataSource.SchemaMapping.MappingClasses.Remove(classMapping.MappingClass);
            }
            if (resetProperties)
            {
                foreach (FeaturePropertyMapping propertyMapping in classMapping.Properties)
                {
                    propertyMapping.MappingProperty = null;
                }
            }
            classMapping.MappingClass = null;
        }

        /// <summary>
        /// Writes the row into a mapping property of its class's mapping class: source and target property, and the
        /// expressions; the class mapping is made first when missing, unless <paramref name="createClassMapping"/> is false.
        /// </summary>
        public void CreatePropertyMapping(FeaturePropertyMapping propertyMapping, bool createClassMapping = true)
        {
            if (propertyMapping == null || propertyMapping.Source == null || propertyMapping.Target == null || propertyMapping.Parent == null)
            {
                return;
            }
            FeatureClassMapping classMapping = propertyMapping.Parent;
            if (classMapping.MappingClass == null)
            {
                if (!createClassMapping)
                {
                    return;
                }
                CreateClassMapping(classMapping, false);
                if (classMapping.MappingClass == null)
                {
                    return;
                }
            }
            if (propertyMapping.MappingProperty == null)
            {
                propertyMapping.MappingProperty = new MappingProperty(propertyMapping.Source.Name, propertyMapping.Target.Name);
            }
            MappingProperty mappingProperty = propertyMapping.MappingProperty;
            mappingProperty.SourcePropertyName = propertyMapping.Source.Name;
            mappingProperty.TargetPropertyName = propertyMapping.Target.Name;
            mappingProperty.Expression = propertyMapping.Expression;
            mappingProperty.TargetExpression = propertyMapping.TargetExpression;
            if (!classMapping.MappingClass.MappingProperties.Contains(mappingProperty))
            {
                classMapping.MappingClass.MappingProperties.Add(mappingProperty);
            }
        }

        public void RemovePropertyMapping(FeaturePropertyMapping propertyMapping)
        {
            if (propertyMapping == null || propertyMapping.MappingProperty == null)
            {
                return;
            }
            if (propertyMapping.Parent != null && propertyMapping.Parent.MappingClass != null)
            {
                propertyMapping.Parent.MappingClass.MappingProperties.Remove(propertyMapping.MappingProperty);
            }
            propertyMapping.MappingProperty = null;
        }

        /// <summary>Adds a row without classes, to be chosen.</summary>
        public void CreateEmptyFeatureClassMapping()
        {
            ClassMappings.Add(new FeatureClassMapping { Parent = this });
        }

        public void RemoveFeatureClassMapping(FeatureClassMapping classMapping)
        {
            RemoveClassMapping(classMapping, true);
            ClassMappings.Remove(classMapping);
        }

        /// <summary>Adds a copy of the row after it, so its source can go into a second target class.</summary>
        public void DuplicateFeatureClassMapping(FeatureClassMapping classMapping)
        {
            var copy = (FeatureClassMapping)classMapping.Clone();
            copy.Duplicated = true;
            ClassMappings.Insert(ClassMappings.IndexOf(classMapping) + 1, copy);
        }

        /// <summary>Adds a copy of the property row after it, so its source can go into a second target property.</summary>
        public void DuplicateAttributeMapping(FeaturePropertyMapping propertyMapping)
        {
            var copy = (FeaturePropertyMapping)propertyMapping.Clone();
            copy.Duplicated = true;
            ObservableCollection<FeaturePropertyMapping> rows = propertyMapping.Parent.Properties;
            rows.Insert(rows.IndexOf(propertyMapping) + 1, copy);
        }

        /// <summary>The context is no longer shown: its rows are no longer selected.</summary>
        public void Deactivate()
        {
            foreach (FeatureClassMapping classMapping in ClassMappings)
            {
                classMapping.IsSelected = false;
                foreach (FeaturePropertyMapping propertyMapping in classMapping.Properties)
                {
                    propertyMapping.IsSelected = false;
                }
            }
        }

        /// <summary>Checks (or unchecks) every row with source and target, mapping (or unmapping) it.</summary>
        public void SetAllChecked(bool isChecked)
        {
            foreach (FeatureClassMapping classMapping in ClassMappings.Where(m => m.Source != null && m.Target != null).ToList())
            {
                classMapping.IsChecked = isChecked;
                classMapping.SyncChecked();
                if (isChecked)
                {
                    CreateClassMapping(classMapping, true);
                }
                else
                {
                    RemoveClassMapping(classMapping, true);
                }
            }
        }

        private static MappingControlContext ContextOf(object sender)
        {
            var element = sender as FrameworkElement;
            return element == null ? null : element.DataContext as MappingControlContext;
        }

        public static void OnSelectAllCommand(object sender, ExecutedRoutedEventArgs e)
        {
            MappingControlContext context = ContextOf(sender);
            if (context != null)
            {
                context.SetAllChecked(true);
            }
        }

        public static void OnSelectAllCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            MappingControlContext context = ContextOf(sender);
            e.CanExecute = context != null && context.ClassMappings.Any(m => m.Source != null && m.Target != null && m.IsChecked != true);
        }

        public static void OnDeselectAllCommand(object sender, ExecutedRoutedEventArgs e)
        {
            MappingControlContext context = ContextOf(sender);
            if (context != null)
            {
                context.SetAllChecked(false);
            }
        }

        public static void OnDeselectAllCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            MappingControlContext context = ContextOf(sender);
            e.CanExecute = context != null && context.ClassMappings.Any(m => m.IsChecked != false);
        }
    }
}
