namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Properties {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AuthorGSI {
            get {
                return ResourceManager.GetString("AuthorGSI", resourceCulture);
            }
        }

        internal static string BlockCodeIsNotSupportedForindex43ButMeasureIsConvertedToNewPoint {
            get {
                return ResourceManager.GetString("BlockCodeIsNotSupportedForindex43ButMeasureIsConvertedToNewPoint", resourceCulture);
            }
        }

        internal static string ExceptionGSIFormatContainNonnumbericalChar01 {
            get {
                return ResourceManager.GetString("ExceptionGSIFormatContainNonnumbericalChar01", resourceCulture);
            }
        }

        internal static string ExceptionGSIFormatContainNonnumbericalChar012 {
            get {
                return ResourceManager.GetString("ExceptionGSIFormatContainNonnumbericalChar012", resourceCulture);
            }
        }

        internal static string ExceptionGSIFormatNotMeasureOrCodeBlock0 {
            get {
                return ResourceManager.GetString("ExceptionGSIFormatNotMeasureOrCodeBlock0", resourceCulture);
            }
        }

        internal static string ExceptionGSIFormatUnsupportFile {
            get {
                return ResourceManager.GetString("ExceptionGSIFormatUnsupportFile", resourceCulture);
            }
        }

        internal static string ExceptionGSIUnsupportedDataValue {
            get {
                return ResourceManager.GetString("ExceptionGSIUnsupportedDataValue", resourceCulture);
            }
        }

        internal static string ExceptionInstrumentNotSuitableToFile {
            get {
                return ResourceManager.GetString("ExceptionInstrumentNotSuitableToFile", resourceCulture);
            }
        }

        internal static string ExceptionMessagesBeyondThreshold0 {
            get {
                return ResourceManager.GetString("ExceptionMessagesBeyondThreshold0", resourceCulture);
            }
        }

        internal static string ExceptionNoSessionForMeasure {
            get {
                return ResourceManager.GetString("ExceptionNoSessionForMeasure", resourceCulture);
            }
        }

        internal static string ExceptionUnexpected {
            get {
                return ResourceManager.GetString("ExceptionUnexpected", resourceCulture);
            }
        }

        internal static string FormatNameGSI {
            get {
                return ResourceManager.GetString("FormatNameGSI", resourceCulture);
            }
        }

        internal static string InformationAngleUnit360SexagesimalDegree {
            get {
                return ResourceManager.GetString("InformationAngleUnit360SexagesimalDegree", resourceCulture);
            }
        }

        internal static string InformationAngleUnitGon {
            get {
                return ResourceManager.GetString("InformationAngleUnitGon", resourceCulture);
            }
        }

        internal static string InformationAngleUnitRad {
            get {
                return ResourceManager.GetString("InformationAngleUnitRad", resourceCulture);
            }
        }

        internal static string InformationDistantceFeet {
            get {
                return ResourceManager.GetString("InformationDistantceFeet", resourceCulture);
            }
        }

        internal static string InformationDistantceMeter {
            get {
                return ResourceManager.GetString("InformationDistantceMeter", resourceCulture);
            }
        }

        internal static string InformationGSIFormatNoCodeBlockForMeasure0 {
            get {
                return ResourceManager.GetString("InformationGSIFormatNoCodeBlockForMeasure0", resourceCulture);
            }
        }

        internal static string MessageCodeBlockUnexpectedWordIndex01 {
            get {
                return ResourceManager.GetString("MessageCodeBlockUnexpectedWordIndex01", resourceCulture);
            }
        }

        internal static string MessageDistanceValueNull0 {
            get {
                return ResourceManager.GetString("MessageDistanceValueNull0", resourceCulture);
            }
        }

        internal static string MessageDistanceWordMissed01 {
            get {
                return ResourceManager.GetString("MessageDistanceWordMissed01", resourceCulture);
            }
        }

        internal static string MessageEastCoordinateWordMissed01 {
            get {
                return ResourceManager.GetString("MessageEastCoordinateWordMissed01", resourceCulture);
            }
        }

        internal static string MessageHeightDifferenceValueNull0 {
            get {
                return ResourceManager.GetString("MessageHeightDifferenceValueNull0", resourceCulture);
            }
        }

        internal static string MessageHeightDifferenceWordMissed01 {
            get {
                return ResourceManager.GetString("MessageHeightDifferenceWordMissed01", resourceCulture);
            }
        }

        internal static string MessageHorizontalAngleValueBeyondRange0 {
            get {
                return ResourceManager.GetString("MessageHorizontalAngleValueBeyondRange0", resourceCulture);
            }
        }

        internal static string MessageHorizontalAngleValueNull0 {
            get {
                return ResourceManager.GetString("MessageHorizontalAngleValueNull0", resourceCulture);
            }
        }

        internal static string MessageHorizontalAngleWordMissed01 {
            get {
                return ResourceManager.GetString("MessageHorizontalAngleWordMissed01", resourceCulture);
            }
        }

        internal static string MessageInstrumentUnexpected {
            get {
                return ResourceManager.GetString("MessageInstrumentUnexpected", resourceCulture);
            }
        }

        internal static string MessageInvalidDate01 {
            get {
                return ResourceManager.GetString("MessageInvalidDate01", resourceCulture);
            }
        }

        internal static string MessageInvalidTime01 {
            get {
                return ResourceManager.GetString("MessageInvalidTime01", resourceCulture);
            }
        }

        internal static string MessageLackOfWordInProject01 {
            get {
                return ResourceManager.GetString("MessageLackOfWordInProject01", resourceCulture);
            }
        }

        internal static string MessageLackOfWordInStation01 {
            get {
                return ResourceManager.GetString("MessageLackOfWordInStation01", resourceCulture);
            }
        }

        internal static string MessageMeasurementBlockISNull0 {
            get {
                return ResourceManager.GetString("MessageMeasurementBlockISNull0", resourceCulture);
            }
        }

        internal static string MessageMeasurementFIDNull0 {
            get {
                return ResourceManager.GetString("MessageMeasurementFIDNull0", resourceCulture);
            }
        }

        internal static string MessageMeasurementNoCrossOffsetInfo0 {
            get {
                return ResourceManager.GetString("MessageMeasurementNoCrossOffsetInfo0", resourceCulture);
            }
        }

        internal static string MessageMeasurementNoLongitudeOffsetInfo0 {
            get {
                return ResourceManager.GetString("MessageMeasurementNoLongitudeOffsetInfo0", resourceCulture);
            }
        }

        internal static string MessageMeasurementUnexpectedCodeType01 {
            get {
                return ResourceManager.GetString("MessageMeasurementUnexpectedCodeType01", resourceCulture);
            }
        }

        internal static string MessageMeasurementUnexpectedWordIndex01 {
            get {
                return ResourceManager.GetString("MessageMeasurementUnexpectedWordIndex01", resourceCulture);
            }
        }

        internal static string MessageNorthCoordinateWordMissed01 {
            get {
                return ResourceManager.GetString("MessageNorthCoordinateWordMissed01", resourceCulture);
            }
        }

        internal static string MessageStationFieldCodeIsEmpty {
            get {
                return ResourceManager.GetString("MessageStationFieldCodeIsEmpty", resourceCulture);
            }
        }

        internal static string MessageTransformationCoordinatesUnAcceptable0 {
            get {
                return ResourceManager.GetString("MessageTransformationCoordinatesUnAcceptable0", resourceCulture);
            }
        }

        internal static string MessageVerticalAngleValueBeyondRange0 {
            get {
                return ResourceManager.GetString("MessageVerticalAngleValueBeyondRange0", resourceCulture);
            }
        }
    }
}
