/*
 * Settings for a LandXML export, arranged to be edited in a property grid. Each value sits in a
 * SurveyProperty, and attributes on each property set its localized category, description, display
 * order and editor or converter. Most of the property accessors only store and return the object;
 * FileName is the exception, because its setter changes the path before storing it. Version and
 * the three units start with preset values, and IsUnitsValid reports whether all three units are
 * still set.
 */
using System;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using Autodesk.Gis.Map.Survey.UI.Utils;
using Autodesk.Gis.Map.Survey.ImportExport;

namespace Autodesk.Gis.Map.Survey.UI.Utils
{
    /// <summary>
    /// PropertySorterConverter is attached so the grid can order the properties by their
    /// PropertyOrder values rather than alphabetically.
    /// </summary>
    [TypeConverter(typeof(PropertySorterConverter))]
    class ExportLandXmlSettings
    {
        SurveyProperty filePath = new SurveyProperty();
        /// <summary>
        /// The preset "1.2" is the first entry in the list of choices that the Version property
        /// offers.
        /// </summary>
        SurveyProperty version = new SurveyProperty(false, "1.2");
        SurveyProperty name = new SurveyProperty();
        SurveyProperty description = new SurveyProperty();
        SurveyProperty timeStamp = new SurveyProperty();
        SurveyProperty landXmlId = new SurveyProperty();
        SurveyProperty readOnly = new SurveyProperty();
        SurveyProperty language = new SurveyProperty();
        SurveyProperty state = new SurveyProperty();

        /// <summary>
        /// These unit defaults are each taken from the matching property's list of choices: "meter"
        /// for elevation and linear units, and "radians" for angular units.
        /// </summary>
        SurveyProperty elevationUnit = new SurveyProperty(false, "meter");
        SurveyProperty linearUnit = new SurveyProperty(false, "meter");
        SurveyProperty angularUnit = new SurveyProperty(false, "radians");

        public ExportLandXmlSettings() { }

        /// <summary>
        /// The save-file dialog editor lets the user browse for a path, and the setter then makes
        /// sure the path ends in ".xml".
        /// </summary>
        [GlobalizedCategory("ExpFileLandXmlCat", 1)]
        [PropertyOrder(0)]
        [GlobalizedDescription("FileExpLandXmlDesc")]
        [KeyValue("LandXML")]
        [TitleValue("LandXmlExportTitle")]
        [Editor(typeof(SaveFileDialogEditor), typeof(UITypeEditor))]
        public SurveyProperty FileName
        {
            get
            { return filePath; }
            set
            {
                // A null property is stored as given, with no extension handling.
                if (!value.IsNull)
                {
                    string value1 = value.Value.ToString();

                    // The test ignores case under the current culture, so "survey.XML" is not
                    // appended to. A bare name such as "survey" becomes "survey.xml".
                    if (!value1.EndsWith("\\") && !value1.EndsWith(".xml", true, System.Threading.Thread.CurrentThread.CurrentCulture))
                    {
                        value1 += ".xml";
                        value.Value = value1;
                    }

                    // ChangeExtension rewrites whatever extension is present, so "survey.XML" is
                    // stored as "survey.xml". The value set here replaces the one set inside the
                    // if block.
                    value.Value = System.IO.Path.ChangeExtension(value1, ".xml");
                }                

                filePath = value;
            }
        }

        /// <summary>
        /// EnumStringConverter offers the fixed choices "1.2", "1.1" and "1.0".
        /// </summary>
        [GlobalizedCategory("ExpFileLandXmlCat", 1)]
        [PropertyOrder(1)]
        [GlobalizedDescription("VerExpLandXmlDesc")]
        [CollectionString("1.2, 1.1, 1.0", false)]
        [TypeConverter(typeof(EnumStringConverter))]
        public SurveyProperty Version
        {
            get
            { return version; }
            set
            { version = value; }
        }

        [GlobalizedCategory("SurveyProjectCat", 2)]
        [PropertyOrder(2)]
        [GlobalizedDescription("SurveyProjectNameDesc")]
        [TypeConverter(typeof(StringDataConverter))]
        public SurveyProperty Name
        {
            get { return name; }
            set
            { name = value; }
        }

        [GlobalizedCategory("SurveyProjectCat", 2)]
        [PropertyOrder(3)]
        [GlobalizedDescription("SurveyProjectDescriptionDesc")]
        [TypeConverter(typeof(StringDataConverter))]
        public SurveyProperty Description
        {
            get { return description; }
            set
            { description = value; }
        }

        [GlobalizedCategory("SurveyProjectCat", 2)]
        [PropertyOrder(4)]
        [GlobalizedDescription("SurveyProjectTimeStampDesc")]
        [Editor(typeof(DateTimeEditor), typeof(UITypeEditor))]
        public SurveyProperty TimeStamp
        {
            get
            { return timeStamp; }
            set
            { timeStamp = value; }
        }

        /// <summary>
        /// IntDataConverter makes the grid treat this project identifier as an integer value.
        /// </summary>
        [GlobalizedCategory("SurveyProjectCat", 2)]
        [PropertyOrder(5)]
        [GlobalizedDescription("SurveyProjectLandXmlIdDesc")]
        [TypeConverter(typeof(IntDataConverter))]
        public SurveyProperty LandXmlId
        {
            get
            { return landXmlId; }
            set
            { landXmlId = value; }
        }

        /// <summary>
        /// BooleanDataConverter makes the grid edit this flag as a true or false value.
        /// </summary>
        [GlobalizedCategory("SurveyProjectCat", 2)]
        [PropertyOrder(6)]
        [GlobalizedDescription("SurveyProjectReadOnlyDesc")]
        [TypeConverter(typeof(BooleanDataConverter))]
        public SurveyProperty ReadOnly
        {
            get
            { return readOnly; }
            set
            { readOnly = value; }
        }

        [GlobalizedCategory("SurveyProjectCat", 2)]
        [PropertyOrder(7)]
        [GlobalizedDescription("SurveyProjectLanguageDesc")]
        [TypeConverter(typeof(StringDataConverter))]
        public SurveyProperty Language
        {
            get
            { return language; }
            set
            { language = value; }
        }

        /// <summary>
        /// The user picks one of the four listed states. No default is set, so the property starts
        /// as a plain SurveyProperty.
        /// </summary>
        [GlobalizedCategory("SurveyProjectCat", 2)]
        [PropertyOrder(8)]
        [GlobalizedDescription("SurveyProjectStateDesc")]
        [TypeConverter(typeof(EnumStringConverter))]
        [CollectionString("abandoned, destroyed, existing, proposed")]
        public SurveyProperty State
        {
            get
            { return state; }
            set
            { state = value; }
        }

        [GlobalizedCategory("SurveyUnitsCat", 3)]
        [PropertyOrder(9)]
        [GlobalizedDescription("SurveyUnitsElevationUnitDesc")]
        [TypeConverter(typeof(EnumStringConverter))]
        [CollectionString("meter, kilometer, feet, miles", false)]
        public SurveyProperty ElevationUnit
        {
            get
            { return elevationUnit; }
            set
            { elevationUnit = value; }
        }

        [GlobalizedCategory("SurveyUnitsCat", 3)]
        [PropertyOrder(10)]
        [GlobalizedDescription("SurveyUnitsLinearUnitDesc")]
        [TypeConverter(typeof(EnumStringConverter))]
        [CollectionString("foot, USSurveyFoot, inch, mile, millimeter, centimeter, meter, kilometer", false)]
        public SurveyProperty LinearUnit
        {
            get
            { return linearUnit; }
            set
            { linearUnit = value; }
        }

        /// <summary>
        /// Entries that contain spaces are wrapped in escaped quotes, so that "decimal degrees" and
        /// "decimal dd.mm.ss" each stay as a single choice.
        /// </summary>
        [GlobalizedCategory("SurveyUnitsCat", 3)]
        [PropertyOrder(2)]
        [GlobalizedDescription("SurveyUnitsAngularUnitDesc")]
        [TypeConverter(typeof(EnumStringConverter))]
        [CollectionString("radians, grads, \"decimal degrees\", \"decimal dd.mm.ss\"", false)]
        public SurveyProperty AngularUnit
        {
            get
            { return angularUnit; }
            set
            { angularUnit = value; }
        }

        /// <summary>
        /// Browsable(false) hides this property from the grid. It is true only when the elevation,
        /// linear and angular units are all non-null; clearing any one of them makes it false.
        /// </summary>
        [Browsable(false)]
        public bool IsUnitsValid
        {
            get
            {
                return (!elevationUnit.IsNull && !linearUnit.IsNull && !angularUnit.IsNull);
            }
        }
    }
}
