/*
 * WPF content control that turns a value stored in the document's unit into a value in the display
 * unit, and then into text. Two bindings on the control itself chain its properties. RawValue
 * feeds Value through UnitConverter, with [DocumentUnit, DisplayUnit] as the parameter. Value
 * feeds FormattedStringValue through NumberFormatter, with DisplayFormat as the parameter. Both
 * bindings are two-way, so edited text flows back to RawValue. Setting UnitType loads the document
 * unit from the connection, and the display unit and format from the survey settings for the
 * current UnitCategory. A binding fixes its converter parameter when it is built, so each change
 * of a unit or of the format replaces the affected binding.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Converters;
using Autodesk.Map.IM.Modules.Survey.Client.ValidationRules;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomControls.Unit
{
    public class UnitDecorator : ContentControl
    {
        /// <summary>
        /// These are copies of the two SurveyUnitCategory values, exposed as static fields of this
        /// control.
        /// </summary>
        public static readonly SurveyUnitCategory MainDisplay;
        public static readonly SurveyUnitCategory PartDisplay;

        public static readonly DependencyProperty UnitTypeProperty;
        public static readonly DependencyProperty UnitCategoryProperty;
        public static readonly DependencyProperty DocumentUnitProperty;
        public static readonly DependencyProperty DisplayUnitProperty;
        public static readonly DependencyProperty DisplayUnitCaptionProperty;
        public static readonly DependencyProperty EnableDisplayUnitProperty;
        public static readonly DependencyProperty DisplayFormatProperty;
        public static readonly DependencyProperty RawValueProperty;
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty FormattedStringValueProperty;

        static UnitDecorator()
        {
            MainDisplay = SurveyUnitCategory.MainDisplay;
            PartDisplay = SurveyUnitCategory.PartDisplay;

            // Only UnitType, UnitCategory, the two units and DisplayFormat have change callbacks;
            // the other properties just store values.
            UnitTypeProperty = DependencyProperty.Register("UnitType", typeof(MeasuringUnitType), typeof(UnitDecorator),
                                                           new UIPropertyMetadata(default(MeasuringUnitType),
                                                                                  OnUnitTypeChanged));

            UnitCategoryProperty = DependencyProperty.Register("UnitCategory", typeof(SurveyUnitCategory),
                                                               typeof(UnitDecorator),
                                                               new UIPropertyMetadata(SurveyUnitCategory.MainDisplay,
                                                                                      OnUnitCategoryChanged));

            DocumentUnitProperty = DependencyProperty.Register("DocumentUnit", typeof(MeasuringUnit),
                                                               typeof(UnitDecorator),
                                                               new UIPropertyMetadata(default(MeasuringUnit),
                                                                                      OnDocumentUnitChanged));

            DisplayUnitProperty = DependencyProperty.Register("DisplayUnit", typeof(MeasuringUnit), typeof(UnitDecorator),
                                                              new UIPropertyMetadata(default(MeasuringUnit),
                                                                                     OnDisplayUnitChanged));

            // Before any unit changes, the caption is the default unit's DefaultCaption; the
            // change callbacks write DefaultSymbol instead.
            DisplayUnitCaptionProperty = DependencyProperty.Register("DisplayUnitCaption", typeof(string),
                                                              typeof(UnitDecorator),
                                                              new UIPropertyMetadata(UnitDefinitions.UnitDef(default(MeasuringUnit)).DefaultCaption));

            EnableDisplayUnitProperty = DependencyProperty.Register("EnableDisplayUnit", typeof(Visibility), typeof(UnitDecorator), new PropertyMetadata(Visibility.Visible));

            // DisplayFormat, RawValue, Value and FormattedStringValue bind two-way by default, so
            // an outer binding on any of them also writes back.
            DisplayFormatProperty = DependencyProperty.Register("DisplayFormat", typeof(string), typeof(UnitDecorator), new FrameworkPropertyMetadata("N2", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDisplayFormatChanged));

            // NaN is the starting value of both RawValue and Value, before anything is set.
            RawValueProperty = DependencyProperty.Register("RawValue", typeof(double), typeof(UnitDecorator), new FrameworkPropertyMetadata(Double.NaN, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

            ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(UnitDecorator), new FrameworkPropertyMetadata(Double.NaN, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

            FormattedStringValueProperty = DependencyProperty.Register("FormattedStringValue", typeof(string), typeof(UnitDecorator), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

            // Derived decorators inherit this metadata, so they use the default style keyed to
            // UnitDecorator unless they override it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UnitDecorator), new FrameworkPropertyMetadata(typeof(UnitDecorator)));
        }

        public UnitDecorator()
        {
            // This runs before a derived constructor sets UnitType, so the binding captures the
            // default units. OnDocumentUnitChanged and OnDisplayUnitChanged rebuild it once the
            // real units arrive.
            Binding b = new Binding("RawValue");
            b.Source = this;
            b.Mode = BindingMode.TwoWay;
            b.Converter = new UnitConverter();
            // The converter parameter is ordered with the source unit first and the target unit
            // second; the change callbacks keep this order.
            List<MeasuringUnit> l = new List<MeasuringUnit>(2);
            l.Add(DocumentUnit);
            l.Add(DisplayUnit);
            b.ConverterParameter = l;
            this.SetBinding(ValueProperty, b);

            Binding b1 = new Binding("Value");
            b1.Source = this;
            b1.Mode = BindingMode.TwoWay;
            // DecimalValidationRule checks text typed into FormattedStringValue before it is
            // pushed back, so rejected text leaves Value unchanged.
            b1.ValidationRules.Add(new DecimalValidationRule());
            b1.Converter = new NumberFormatter();
            // This captures the format in effect now, "N2" unless it was changed;
            // OnDisplayFormatChanged rebuilds the binding with any new string.
            b1.ConverterParameter = DisplayFormat;
            this.SetBinding(FormattedStringValueProperty, b1);
        }

        public MeasuringUnitType UnitType
        {
            get { return (MeasuringUnitType)GetValue(UnitTypeProperty); }
            set { SetValue(UnitTypeProperty, value); }
        }

        private static void OnUnitTypeChanged(System.Windows.DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // In the designer, or when no SurveyApplication instance exists, the lookups are
            // skipped and the units keep their defaults.
            if (UIHelper.IsInDesignModeStatic)
                return;

            UnitDecorator unitDecorator = d as UnitDecorator;
            if (null == unitDecorator)
                return;

            var smApp = WeakSingleton<SurveyApplication>.Instance;
            if (smApp == null)
                return;

            // Order matters here. DocumentUnit is set before DisplayUnit, and each change rebuilds
            // the Value binding, so the last rebuild holds both new units. The caption ends as the
            // display unit's symbol only if DisplayUnit actually changes.
            unitDecorator.DocumentUnit = smApp.DataObject.TBConnection.GetUnit((MeasuringUnitType)args.NewValue);
            var surveySettings = smApp.DataObject.SurveySettings;
            // This reads UnitCategory as it is now; if UnitCategory is set after UnitType,
            // OnUnitCategoryChanged reads the display unit and format again for the new category.
            unitDecorator.DisplayUnit = surveySettings.GetDisplayUnit((MeasuringUnitType)args.NewValue, unitDecorator.UnitCategory);
            unitDecorator.DisplayFormat = surveySettings.GetDisplayFormat((MeasuringUnitType)args.NewValue, unitDecorator.UnitCategory);
        }

        public SurveyUnitCategory UnitCategory
        {
            get { return (SurveyUnitCategory)GetValue(UnitCategoryProperty); }
            set { SetValue(UnitCategoryProperty, value); }

        }

        private static void OnUnitCategoryChanged(System.Windows.DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            if (UIHelper.IsInDesignModeStatic)
                return;

            UnitDecorator unitDecorator = d as UnitDecorator;
            if (null == unitDecorator)
                return;

            var smApp = WeakSingleton<SurveyApplication>.Instance;
            if (smApp == null)
                return;

            // Only the display side depends on the category; DocumentUnit comes from the
            // connection and is left as it is.
            var surveySettings = smApp.DataObject.SurveySettings;
            unitDecorator.DisplayUnit = surveySettings.GetDisplayUnit(unitDecorator.UnitType, (SurveyUnitCategory)args.NewValue);
            unitDecorator.DisplayFormat = surveySettings.GetDisplayFormat(unitDecorator.UnitType, (SurveyUnitCategory)args.NewValue);
        }

        public MeasuringUnit DocumentUnit
        {
            get { return (MeasuringUnit)GetValue(DocumentUnitProperty); }
            set { SetValue(DocumentUnitProperty, value); ; }
        }

        private static void OnDocumentUnitChanged(System.Windows.DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            UnitDecorator unitDecorator = d as UnitDecorator;
            if (null == unitDecorator)
                return;

            // The caption takes the symbol of the unit that just changed, here the document unit.
            unitDecorator.DisplayUnitCaption = UnitDefinitions.UnitDef((MeasuringUnit)args.NewValue).DefaultSymbol;

            //ValueProperty
            var b = new Binding("RawValue");
            b.Source = unitDecorator;
            b.Mode = BindingMode.TwoWay;
            b.Converter = new UnitConverter();
            // Replacing the binding is how the new unit reaches UnitConverter, because the old
            // binding still holds the list with the previous unit. The new binding computes Value
            // again from the current RawValue.
            var l = new List<MeasuringUnit>(2);
            l.Add((MeasuringUnit)args.NewValue);
            l.Add(unitDecorator.DisplayUnit);
            b.ConverterParameter = l;
            unitDecorator.SetBinding(ValueProperty, b);
        }

        public MeasuringUnit DisplayUnit
        {
            get { return (MeasuringUnit)GetValue(DisplayUnitProperty); }
            set { SetValue(DisplayUnitProperty, value); }
        }

        private static void OnDisplayUnitChanged(System.Windows.DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            UnitDecorator unitDecorator = d as UnitDecorator;
            if (null == unitDecorator)
                return;

            // This is the same rebuild as in OnDocumentUnitChanged, but the new value fills the
            // second (target) slot and the caption takes the display unit's symbol.
            unitDecorator.DisplayUnitCaption = UnitDefinitions.UnitDef((MeasuringUnit)args.NewValue).DefaultSymbol;

            //ValueProperty
            var b = new Binding("RawValue");
            b.Source = unitDecorator;
            b.Mode = BindingMode.TwoWay;
            b.Converter = new UnitConverter();
            var l = new List<MeasuringUnit>(2);
            l.Add(unitDecorator.DocumentUnit);
            l.Add((MeasuringUnit)args.NewValue);
            b.ConverterParameter = l;
            unitDecorator.SetBinding(ValueProperty, b);



        }


        public string DisplayUnitCaption
        {
            get { return (string)GetValue(DisplayUnitCaptionProperty); }
            set { SetValue(DisplayUnitCaptionProperty, value); }
        }

        public Visibility EnableDisplayUnit
        {
            get { return (Visibility)GetValue(EnableDisplayUnitProperty); }
            set { SetValue(EnableDisplayUnitProperty, value); }
        }

        [System.Windows.Localizability(System.Windows.LocalizationCategory.NeverLocalize,
            Readability = System.Windows.Readability.Unreadable,
            Modifiability = System.Windows.Modifiability.Unmodifiable)]
        public string DisplayFormat
        {
            get { return (string)GetValue(DisplayFormatProperty); }
            set { SetValue(DisplayFormatProperty, value); }
        }

        static void OnDisplayFormatChanged(System.Windows.DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            UnitDecorator unitDecorator = d as UnitDecorator;
            if (null == unitDecorator)
                return;

            // The binding is rebuilt with the same validation rule and converter as in the
            // constructor; only the format parameter changes, and it is null if DisplayFormat is
            // set to null.
            var b1 = new Binding("Value");
            b1.Source = unitDecorator;
            b1.Mode = BindingMode.TwoWay;
            b1.ValidationRules.Add(new DecimalValidationRule());
            b1.Converter = new NumberFormatter();
            b1.ConverterParameter = args.NewValue as string;
            unitDecorator.SetBinding(FormattedStringValueProperty, b1);
        }

        /// <summary>
        /// This is the value in DocumentUnit and the source end of the chain; edits made through
        /// Value or FormattedStringValue are converted back into it.
        /// </summary>
        public double RawValue
        {
            get { return (double)GetValue(RawValueProperty); }
            set { SetValue(RawValueProperty, value); }
        }

        /// <summary>
        /// This is RawValue expressed in DisplayUnit through UnitConverter; it is NaN until a
        /// RawValue arrives.
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// This is Value as text in DisplayFormat. Edited text passes DecimalValidationRule and
        /// NumberFormatter on its way back to Value.
        /// </summary>
        public string FormattedStringValue
        {
            get { return (string)(GetValue(FormattedStringValueProperty)); }
            set { SetValue(FormattedStringValueProperty, value); }
        }

    }
}
