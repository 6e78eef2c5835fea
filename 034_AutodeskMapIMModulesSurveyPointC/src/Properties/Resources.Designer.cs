namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No previous session provides the shift in east (delta E); the session computes its own.
        /// </summary>
        internal static string Error_Compensation_no_previous_session_for_DeltaE {
            get {
                return ResourceManager.GetString("Error_Compensation_no_previous_session_for_DeltaE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No previous session provides the height shift (delta H); the session computes its own.
        /// </summary>
        internal static string Error_Compensation_no_previous_session_for_DeltaH {
            get {
                return ResourceManager.GetString("Error_Compensation_no_previous_session_for_DeltaH", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No previous session provides the shift in north (delta N); the session computes its own.
        /// </summary>
        internal static string Error_Compensation_no_previous_session_for_DeltaN {
            get {
                return ResourceManager.GetString("Error_Compensation_no_previous_session_for_DeltaN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No previous session provides the first rotation; the session computes its own.
        /// </summary>
        internal static string Error_Compensation_no_previous_session_for_Rot1 {
            get {
                return ResourceManager.GetString("Error_Compensation_no_previous_session_for_Rot1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No previous session provides the second rotation; the session computes its own.
        /// </summary>
        internal static string Error_Compensation_no_previous_session_for_Rot2 {
            get {
                return ResourceManager.GetString("Error_Compensation_no_previous_session_for_Rot2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No previous session provides the rotation about east; the session computes its own.
        /// </summary>
        internal static string Error_Compensation_no_previous_session_for_RotE {
            get {
                return ResourceManager.GetString("Error_Compensation_no_previous_session_for_RotE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No previous session provides the rotation about north; the session computes its own.
        /// </summary>
        internal static string Error_Compensation_no_previous_session_for_RotN {
            get {
                return ResourceManager.GetString("Error_Compensation_no_previous_session_for_RotN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No previous session provides the scale in east; the session computes its own.
        /// </summary>
        internal static string Error_Compensation_no_previous_session_for_ScaleE {
            get {
                return ResourceManager.GetString("Error_Compensation_no_previous_session_for_ScaleE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No previous session provides the scale in north; the session computes its own.
        /// </summary>
        internal static string Error_Compensation_no_previous_session_for_ScaleN {
            get {
                return ResourceManager.GetString("Error_Compensation_no_previous_session_for_ScaleN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The measures of the session do not share one standpoint.
        /// </summary>
        internal static string ExUnexpectedCoordinateOfMeasureStandpointNotIdentical {
            get {
                return ResourceManager.GetString("ExUnexpectedCoordinateOfMeasureStandpointNotIdentical", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The coordinates of the standpoint are unknown.
        /// </summary>
        internal static string ExUnexpectedCoordinateOfStandpointIsUnknown {
            get {
                return ResourceManager.GetString("ExUnexpectedCoordinateOfStandpointIsUnknown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The session has no direction to a known point.
        /// </summary>
        internal static string ExUnexpectedUnderMinimumOfDirectionMeasures {
            get {
                return ResourceManager.GetString("ExUnexpectedUnderMinimumOfDirectionMeasures", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A vertical angle has no distance to derive a height difference from.
        /// </summary>
        internal static string Ex_Approximation_no_slope_distance {
            get {
                return ResourceManager.GetString("Ex_Approximation_no_slope_distance", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The target point of the intersection was not found.
        /// </summary>
        internal static string Ex_Approximation_no_topoint_found {
            get {
                return ResourceManager.GetString("Ex_Approximation_no_topoint_found", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The session has too few common points for its transformation parameters.
        /// </summary>
        internal static string Ex_Approximation_wrong_transformation_parameters {
            get {
                return ResourceManager.GetString("Ex_Approximation_wrong_transformation_parameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The session belongs to another project.
        /// </summary>
        internal static string Ex_Argument_session_not_belong_to_project {
            get {
                return ResourceManager.GetString("Ex_Argument_session_not_belong_to_project", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to There are fewer height observations than unknowns.
        /// </summary>
        internal static string Ex_Compensation_insufficient_altimetry_observations {
            get {
                return ResourceManager.GetString("Ex_Compensation_insufficient_altimetry_observations", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to There are fewer position observations than unknowns.
        /// </summary>
        internal static string Ex_Compensation_insufficient_planimetry_observations {
            get {
                return ResourceManager.GetString("Ex_Compensation_insufficient_planimetry_observations", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The control distance is not valid.
        /// </summary>
        internal static string Ex_DatControlDistance_object_is_not_valid {
            get {
                return ResourceManager.GetString("Ex_DatControlDistance_object_is_not_valid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The control distance {0} is not valid: {1}.
        /// </summary>
        internal static string Ex_DatControlDistance_object_is_not_valid__0__1_ {
            get {
                return ResourceManager.GetString("Ex_DatControlDistance_object_is_not_valid__0__1_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The point is not valid.
        /// </summary>
        internal static string Ex_DatCoordinate_object_is_not_valid {
            get {
                return ResourceManager.GetString("Ex_DatCoordinate_object_is_not_valid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The point {0} is not valid: {1}.
        /// </summary>
        internal static string Ex_DatCoordinate_object_is_not_valid__0__1_ {
            get {
                return ResourceManager.GetString("Ex_DatCoordinate_object_is_not_valid__0__1_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The point {0} used in measure {1} is not added to project {2}.
        /// </summary>
        internal static string Ex_DatCoordinate_object_used_in_measure_is_not_added_to_project {
            get {
                return ResourceManager.GetString("Ex_DatCoordinate_object_used_in_measure_is_not_added_to_project", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The measure is not valid.
        /// </summary>
        internal static string Ex_DatMeasure_object_is_not_valid {
            get {
                return ResourceManager.GetString("Ex_DatMeasure_object_is_not_valid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The measure {0} is not valid: {1}.
        /// </summary>
        internal static string Ex_DatMeasure_object_is_not_valid__0__1_ {
            get {
                return ResourceManager.GetString("Ex_DatMeasure_object_is_not_valid__0__1_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The measure {0} of type {1} is not valid in session {2} of type {3}.
        /// </summary>
        internal static string Ex_DatMeasure_object_is_not_valid__0__1__2__3_ {
            get {
                return ResourceManager.GetString("Ex_DatMeasure_object_is_not_valid__0__1__2__3_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The session is not valid.
        /// </summary>
        internal static string Ex_DatSession_object_is_not_valid {
            get {
                return ResourceManager.GetString("Ex_DatSession_object_is_not_valid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The session {0} is not valid: {1}.
        /// </summary>
        internal static string Ex_DatSession_object_is_not_valid__0__1_ {
            get {
                return ResourceManager.GetString("Ex_DatSession_object_is_not_valid__0__1_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The project holds invalid data; see its messages.
        /// </summary>
        internal static string Ex_InvalidDataInTheProject {
            get {
                return ResourceManager.GetString("Ex_InvalidDataInTheProject", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The parameters could not be loaded from the file.
        /// </summary>
        internal static string Ex_Parameters_error_load_parameters_from_file {
            get {
                return ResourceManager.GetString("Ex_Parameters_error_load_parameters_from_file", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The input tables could not be cleared.
        /// </summary>
        internal static string Ex_Persistence_error_delete_input_table {
            get {
                return ResourceManager.GetString("Ex_Persistence_error_delete_input_table", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The result tables could not be cleared.
        /// </summary>
        internal static string Ex_Persistence_error_delete_result_table {
            get {
                return ResourceManager.GetString("Ex_Persistence_error_delete_result_table", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The compensation result could not be saved.
        /// </summary>
        internal static string Ex_Persistence_error_save_result_compensation_object {
            get {
                return ResourceManager.GetString("Ex_Persistence_error_save_result_compensation_object", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The measure result could not be saved.
        /// </summary>
        internal static string Ex_Persistence_error_save_result_measure_object {
            get {
                return ResourceManager.GetString("Ex_Persistence_error_save_result_measure_object", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The session could not be saved.
        /// </summary>
        internal static string Ex_Persistence_error_save_session_object {
            get {
                return ResourceManager.GetString("Ex_Persistence_error_save_session_object", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The slope distance {0} has no vertical angle.
        /// </summary>
        internal static string Ex_SlopeDistanceMeasureHasNoCorrespondingVerticalAngle {
            get {
                return ResourceManager.GetString("Ex_SlopeDistanceMeasureHasNoCorrespondingVerticalAngle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An unexpected error occurred in the survey calculation.
        /// </summary>
        internal static string Ex_Unexpected_exception_in_Survey_occurred {
            get {
                return ResourceManager.GetString("Ex_Unexpected_exception_in_Survey_occurred", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An unexpected error occurred in the survey calculation: {0}
        /// </summary>
        internal static string Ex_Unexpected_exception_in_Survey_occurred__0_ {
            get {
                return ResourceManager.GetString("Ex_Unexpected_exception_in_Survey_occurred__0_", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Index out of range while collecting the position unknowns.
        /// </summary>
        internal static string Ex_Unexpected_exception_index_out_of_range_in_DetermineHorizontalElements {
            get {
                return ResourceManager.GetString("Ex_Unexpected_exception_index_out_of_range_in_DetermineHorizontalElements", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Index out of range while collecting the height unknowns.
        /// </summary>
        internal static string Ex_Unexpected_exception_index_out_of_range_in_DetermineVerticalElements {
            get {
                return ResourceManager.GetString("Ex_Unexpected_exception_index_out_of_range_in_DetermineVerticalElements", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Index out of range while starting the position adjustment.
        /// </summary>
        internal static string Ex_Unexpected_exception_index_out_of_range_in_HorizontalInitializeComputation {
            get {
                return ResourceManager.GetString("Ex_Unexpected_exception_index_out_of_range_in_HorizontalInitializeComputation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Index out of range while updating the unknowns.
        /// </summary>
        internal static string Ex_Unexpected_exception_index_out_of_range_in_UpdateParameters {
            get {
                return ResourceManager.GetString("Ex_Unexpected_exception_index_out_of_range_in_UpdateParameters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Index out of range while storing the adjusted unknowns.
        /// </summary>
        internal static string Ex_Unexpected_exception_index_out_of_range_in_UpdateParametersFinal {
            get {
                return ResourceManager.GetString("Ex_Unexpected_exception_index_out_of_range_in_UpdateParametersFinal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Index out of range while starting the height adjustment.
        /// </summary>
        internal static string Ex_Unexpected_exception_index_out_of_range_in_VerticalInitializeComputation {
            get {
                return ResourceManager.GetString("Ex_Unexpected_exception_index_out_of_range_in_VerticalInitializeComputation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A value has no unit.
        /// </summary>
        internal static string Ex_UnitData_object_is_not_valid {
            get {
                return ResourceManager.GetString("Ex_UnitData_object_is_not_valid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The height approximation failed for these sessions.
        /// </summary>
        internal static string ExceptionAltimetryApproximationFailed {
            get {
                return ResourceManager.GetString("ExceptionAltimetryApproximationFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The mean orientation has no value.
        /// </summary>
        internal static string ExceptionMeanOrientationHasNoValue {
            get {
                return ResourceManager.GetString("ExceptionMeanOrientationHasNoValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Digitised sessions take no part in the height adjustment.
        /// </summary>
        internal static string ExceptionMsgDigitalisationInTheVerticalCompensationIsNotImplemented {
            get {
                return ResourceManager.GetString("ExceptionMsgDigitalisationInTheVerticalCompensationIsNotImplemented", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No reduction module found for ID {0}.
        /// </summary>
        internal static string ExceptionMsgNoReductionModuleFoundForGivenID {
            get {
                return ResourceManager.GetString("ExceptionMsgNoReductionModuleFoundForGivenID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No reduction system {0} found in module {1}.
        /// </summary>
        internal static string ExceptionMsgNoReductionSystemFound {
            get {
                return ResourceManager.GetString("ExceptionMsgNoReductionSystemFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The {0} object must be set.
        /// </summary>
        internal static string ExceptionMsgParametersObjectMustBeSet {
            get {
                return ResourceManager.GetString("ExceptionMsgParametersObjectMustBeSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The property {2} of {1} of {0} has an invalid value.
        /// </summary>
        internal static string ExceptionMsgPointCalculationPropertyContainsAnInvalidValue {
            get {
                return ResourceManager.GetString("ExceptionMsgPointCalculationPropertyContainsAnInvalidValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A reduction system is required.
        /// </summary>
        internal static string ExceptionMsgReductionModuleAndSystemAreRequired {
            get {
                return ResourceManager.GetString("ExceptionMsgReductionModuleAndSystemAreRequired", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The coordinates of the free station could not be calculated.
        /// </summary>
        internal static string ExceptionNoCalculateCoordinatesFreeStation {
            get {
                return ResourceManager.GetString("ExceptionNoCalculateCoordinatesFreeStation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The position approximation failed for these sessions.
        /// </summary>
        internal static string ExceptionPlanimetryApproximationFailed {
            get {
                return ResourceManager.GetString("ExceptionPlanimetryApproximationFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The spread of the orientation exceeds the threshold.
        /// </summary>
        internal static string ExceptionStdOrientationExceedThreshold {
            get {
                return ResourceManager.GetString("ExceptionStdOrientationExceedThreshold", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Project
        /// </summary>
        internal static string Name_Project {
            get {
                return ResourceManager.GetString("Name_Project", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Type
        /// </summary>
        internal static string Name_Type {
            get {
                return ResourceManager.GetString("Name_Type", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Height approximation: all sessions computed.
        /// </summary>
        internal static string NoticeApproximationAltimetryAllSessionsComputed {
            get {
                return ResourceManager.GetString("NoticeApproximationAltimetryAllSessionsComputed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Position approximation: all sessions computed.
        /// </summary>
        internal static string NoticeApproximationPlanimetryAllSessionsComputed {
            get {
                return ResourceManager.GetString("NoticeApproximationPlanimetryAllSessionsComputed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The final adjustment is computed.
        /// </summary>
        internal static string Notice_Compensation_final_compensation_computed {
            get {
                return ResourceManager.GetString("Notice_Compensation_final_compensation_computed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The position adjustment is set up.
        /// </summary>
        internal static string Notice_Compensation_intial_horizontal_computed {
            get {
                return ResourceManager.GetString("Notice_Compensation_intial_horizontal_computed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The height adjustment is set up.
        /// </summary>
        internal static string Notice_Compensation_intial_vertical_computed {
            get {
                return ResourceManager.GetString("Notice_Compensation_intial_vertical_computed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The adjustment converged.
        /// </summary>
        internal static string Notice_Compensation_is_converged {
            get {
                return ResourceManager.GetString("Notice_Compensation_is_converged", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The adjustment did not converge.
        /// </summary>
        internal static string Notice_Compensation_is_not_converged {
            get {
                return ResourceManager.GetString("Notice_Compensation_is_not_converged", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The height observations have no redundancy.
        /// </summary>
        internal static string Notice_Compensation_no_redundant_altimetry_observations {
            get {
                return ResourceManager.GetString("Notice_Compensation_no_redundant_altimetry_observations", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The position observations have no redundancy.
        /// </summary>
        internal static string Notice_Compensation_no_redundant_planimetry_observations {
            get {
                return ResourceManager.GetString("Notice_Compensation_no_redundant_planimetry_observations", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A session without measures was removed.
        /// </summary>
        internal static string Notice_DatSessions_Remove_session_without_measure {
            get {
                return ResourceManager.GetString("Notice_DatSessions_Remove_session_without_measure", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A free station needs at least two measures with direction and distance to known points.
        /// </summary>
        internal static string UnExpectedBilaterationCalculationFreeStationMinimumTwoMeasures {
            get {
                return ResourceManager.GetString("UnExpectedBilaterationCalculationFreeStationMinimumTwoMeasures", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The free station has too few known points.
        /// </summary>
        internal static string UnExpectedNoCalculateApproximatedFreeStation {
            get {
                return ResourceManager.GetString("UnExpectedNoCalculateApproximatedFreeStation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The unit type {0} is not supported.
        /// </summary>
        internal static string UnitTypeNotSupported {
            get {
                return ResourceManager.GetString("UnitTypeNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value [{0}] is not in a circle.
        /// </summary>
        internal static string ValueIsNotInACircle {
            get {
                return ResourceManager.GetString("ValueIsNotInACircle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Measures of the oriented session do not fit in angle and distance.
        /// </summary>
        internal static string WarningMeasuresInOrientatedSessionWithNonFittingAngleAndDistance {
            get {
                return ResourceManager.GetString("WarningMeasuresInOrientatedSessionWithNonFittingAngleAndDistance", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Measures of the oriented session have distances that do not fit.
        /// </summary>
        internal static string WarningMeasuresInOrientatedSessionWithNonFittingDistances {
            get {
                return ResourceManager.GetString("WarningMeasuresInOrientatedSessionWithNonFittingDistances", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Measures with the largest difference to the orientation.
        /// </summary>
        internal static string WarningMeasuresWithMaximumDifferenceToOrientation {
            get {
                return ResourceManager.GetString("WarningMeasuresWithMaximumDifferenceToOrientation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No position approximation is done for this project.
        /// </summary>
        internal static string Warning_NoApproximationCalculationForThisProjectIsDone {
            get {
                return ResourceManager.GetString("Warning_NoApproximationCalculationForThisProjectIsDone", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No height approximation is done for this project.
        /// </summary>
        internal static string Warning_NoVerticalApproximationCalculationForThisProjectIsDone {
            get {
                return ResourceManager.GetString("Warning_NoVerticalApproximationCalculationForThisProjectIsDone", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The point has no approximate coordinates; the measure is excluded.
        /// </summary>
        internal static string Warning_No_approximated_coordinates_for_point_available_Measure_is_excluded {
            get {
                return ResourceManager.GetString("Warning_No_approximated_coordinates_for_point_available_Measure_is_excluded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The point has no approximate height; the measure is excluded.
        /// </summary>
        internal static string Warning_No_approximated_height_for_point_available_Measure_is_excluded {
            get {
                return ResourceManager.GetString("Warning_No_approximated_height_for_point_available_Measure_is_excluded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to These control distances were not used.
        /// </summary>
        internal static string Warning_UnusedControlDistances {
            get {
                return ResourceManager.GetString("Warning_UnusedControlDistances", resourceCulture);
            }
        }
    }
}
