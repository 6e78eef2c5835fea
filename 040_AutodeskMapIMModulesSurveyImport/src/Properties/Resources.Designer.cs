namespace Autodesk.Map.IM.Modules.Survey.Import.RO.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("Autodesk.Map.IM.Modules.Survey.Import.RO.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string AuthorRo {
            get {
                return ResourceManager.GetString("AuthorRo", resourceCulture);
            }
        }

        internal static string ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint {
            get {
                return ResourceManager.GetString("ControlCodeIsNotSupportedButMeasureIsConvertedToNewPoint", resourceCulture);
            }
        }

        internal static string ExceptionMessagesBeyondThreshold {
            get {
                return ResourceManager.GetString("ExceptionMessagesBeyondThreshold", resourceCulture);
            }
        }

        internal static string ExceptionMessagesBeyondThreshold0 {
            get {
                return ResourceManager.GetString("ExceptionMessagesBeyondThreshold0", resourceCulture);
            }
        }

        internal static string ExceptionNullFID0 {
            get {
                return ResourceManager.GetString("ExceptionNullFID0", resourceCulture);
            }
        }

        internal static string ExceptionROFormatContainNonnumbericalChar012 {
            get {
                return ResourceManager.GetString("ExceptionROFormatContainNonnumbericalChar012", resourceCulture);
            }
        }

        internal static string ExceptionROFormatDistanceTypeIsNullForMeasuremnt0 {
            get {
                return ResourceManager.GetString("ExceptionROFormatDistanceTypeIsNullForMeasuremnt0", resourceCulture);
            }
        }

        internal static string ExceptionROFormatFieldcodeNull0 {
            get {
                return ResourceManager.GetString("ExceptionROFormatFieldcodeNull0", resourceCulture);
            }
        }

        internal static string ExceptionROFormatIdentifierNullForMeasurement0 {
            get {
                return ResourceManager.GetString("ExceptionROFormatIdentifierNullForMeasurement0", resourceCulture);
            }
        }

        internal static string ExceptionROFormatIdentifierNullForStation0 {
            get {
                return ResourceManager.GetString("ExceptionROFormatIdentifierNullForStation0", resourceCulture);
            }
        }

        internal static string ExceptionROFormatNoSessionForMeasure {
            get {
                return ResourceManager.GetString("ExceptionROFormatNoSessionForMeasure", resourceCulture);
            }
        }

        internal static string ExceptionROFormatNoStationForCurrentMeasurement0 {
            get {
                return ResourceManager.GetString("ExceptionROFormatNoStationForCurrentMeasurement0", resourceCulture);
            }
        }

        internal static string ExceptionROFormatStationLineIsAlreadyInCurrentSession0 {
            get {
                return ResourceManager.GetString("ExceptionROFormatStationLineIsAlreadyInCurrentSession0", resourceCulture);
            }
        }

        internal static string ExceptionROFormatUnexpected {
            get {
                return ResourceManager.GetString("ExceptionROFormatUnexpected", resourceCulture);
            }
        }

        internal static string ExceptionROFormatUnsupportedDataValue {
            get {
                return ResourceManager.GetString("ExceptionROFormatUnsupportedDataValue", resourceCulture);
            }
        }

        internal static string ExceptionROLineIsParsedByRegex0 {
            get {
                return ResourceManager.GetString("ExceptionROLineIsParsedByRegex0", resourceCulture);
            }
        }

        internal static string ExceptionROLineUnhandledCode01 {
            get {
                return ResourceManager.GetString("ExceptionROLineUnhandledCode01", resourceCulture);
            }
        }

        internal static string ExceptionROUnsupportedDataValue0 {
            get {
                return ResourceManager.GetString("ExceptionROUnsupportedDataValue0", resourceCulture);
            }
        }

        internal static string FormatNameRo {
            get {
                return ResourceManager.GetString("FormatNameRo", resourceCulture);
            }
        }

        internal static string MessageCannotFetchInstrumentHeightForCurrentLine0 {
            get {
                return ResourceManager.GetString("MessageCannotFetchInstrumentHeightForCurrentLine0", resourceCulture);
            }
        }

        internal static string MessageControlDistance {
            get {
                return ResourceManager.GetString("MessageControlDistance", resourceCulture);
            }
        }

        internal static string MessageCoordinatePointType {
            get {
                return ResourceManager.GetString("MessageCoordinatePointType", resourceCulture);
            }
        }

        internal static string MessageDistance {
            get {
                return ResourceManager.GetString("MessageDistance", resourceCulture);
            }
        }

        internal static string MessageDistanceValueNull0 {
            get {
                return ResourceManager.GetString("MessageDistanceValueNull0", resourceCulture);
            }
        }

        internal static string MessageEastCoordinate {
            get {
                return ResourceManager.GetString("MessageEastCoordinate", resourceCulture);
            }
        }

        internal static string MessageErrorParseCrossOffset0 {
            get {
                return ResourceManager.GetString("MessageErrorParseCrossOffset0", resourceCulture);
            }
        }

        internal static string MessageErrorParseLengthOffset0 {
            get {
                return ResourceManager.GetString("MessageErrorParseLengthOffset0", resourceCulture);
            }
        }

        internal static string MessageErrorParseProjectInfoDate0 {
            get {
                return ResourceManager.GetString("MessageErrorParseProjectInfoDate0", resourceCulture);
            }
        }

        internal static string MessageErrorParseProjectInfoMutationNumber0 {
            get {
                return ResourceManager.GetString("MessageErrorParseProjectInfoMutationNumber0", resourceCulture);
            }
        }

        internal static string MessageErrorParseProjectInfoPressure0 {
            get {
                return ResourceManager.GetString("MessageErrorParseProjectInfoPressure0", resourceCulture);
            }
        }

        internal static string MessageErrorParseProjectInfoProjectNumber0 {
            get {
                return ResourceManager.GetString("MessageErrorParseProjectInfoProjectNumber0", resourceCulture);
            }
        }

        internal static string MessageErrorParseProjectInfoTemperature0 {
            get {
                return ResourceManager.GetString("MessageErrorParseProjectInfoTemperature0", resourceCulture);
            }
        }

        internal static string MessageErrorParseProjectInfoTimeSpan0 {
            get {
                return ResourceManager.GetString("MessageErrorParseProjectInfoTimeSpan0", resourceCulture);
            }
        }

        internal static string MessageErrorParseTargetHeight0 {
            get {
                return ResourceManager.GetString("MessageErrorParseTargetHeight0", resourceCulture);
            }
        }

        internal static string MessageHeightCoordinate {
            get {
                return ResourceManager.GetString("MessageHeightCoordinate", resourceCulture);
            }
        }

        internal static string MessageHeightDifference {
            get {
                return ResourceManager.GetString("MessageHeightDifference", resourceCulture);
            }
        }

        internal static string MessageHeightDifferenceValueNull0 {
            get {
                return ResourceManager.GetString("MessageHeightDifferenceValueNull0", resourceCulture);
            }
        }

        internal static string MessageHorizontalAngle {
            get {
                return ResourceManager.GetString("MessageHorizontalAngle", resourceCulture);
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

        internal static string MessageInstrumentUnexpected {
            get {
                return ResourceManager.GetString("MessageInstrumentUnexpected", resourceCulture);
            }
        }

        internal static string MessageLineHasInvalidFormatOfControlCharacters01 {
            get {
                return ResourceManager.GetString("MessageLineHasInvalidFormatOfControlCharacters01", resourceCulture);
            }
        }

        internal static string MessageLineHasInvalidFormatOfProjectInfo01 {
            get {
                return ResourceManager.GetString("MessageLineHasInvalidFormatOfProjectInfo01", resourceCulture);
            }
        }

        internal static string MessageNoPressureInfoForStationLine0 {
            get {
                return ResourceManager.GetString("MessageNoPressureInfoForStationLine0", resourceCulture);
            }
        }

        internal static string MessageNoTemperatureInfoForStationLine0 {
            get {
                return ResourceManager.GetString("MessageNoTemperatureInfoForStationLine0", resourceCulture);
            }
        }

        internal static string MessageNoVAngleTypeControlCharacters0 {
            get {
                return ResourceManager.GetString("MessageNoVAngleTypeControlCharacters0", resourceCulture);
            }
        }

        internal static string MessageNorthCoordinate {
            get {
                return ResourceManager.GetString("MessageNorthCoordinate", resourceCulture);
            }
        }

        internal static string MessageProjectInfoIsParsedByRegex01 {
            get {
                return ResourceManager.GetString("MessageProjectInfoIsParsedByRegex01", resourceCulture);
            }
        }

        internal static string MessageStationFieldCodeIsEmpty0 {
            get {
                return ResourceManager.GetString("MessageStationFieldCodeIsEmpty0", resourceCulture);
            }
        }

        internal static string MessageTransformationCoordinatesUnAcceptable0 {
            get {
                return ResourceManager.GetString("MessageTransformationCoordinatesUnAcceptable0", resourceCulture);
            }
        }

        internal static string MessageUnexpectedCodeTypeforCoordinatePointType01 {
            get {
                return ResourceManager.GetString("MessageUnexpectedCodeTypeforCoordinatePointType01", resourceCulture);
            }
        }

        internal static string MessageVerticalAngleValueBeyondRange0 {
            get {
                return ResourceManager.GetString("MessageVerticalAngleValueBeyondRange0", resourceCulture);
            }
        }

        internal static string MessageWrongMeasureLineLength0 {
            get {
                return ResourceManager.GetString("MessageWrongMeasureLineLength0", resourceCulture);
            }
        }

        internal static string MessageZenithAngle {
            get {
                return ResourceManager.GetString("MessageZenithAngle", resourceCulture);
            }
        }
    }
}
