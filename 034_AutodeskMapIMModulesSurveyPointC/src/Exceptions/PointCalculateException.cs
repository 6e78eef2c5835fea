using System;

using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions
{
    /// <summary>
    /// Base exception class for all point calculation exceptions.
    /// </summary>
    public abstract class PointCalculateException : IndustryModelException
    {
        /// <summary>
        /// Internal constructors mean only this assembly can throw these types, though callers can
        /// catch them because they are public.
        /// </summary>
        internal PointCalculateException()
            : base()
        { }

        internal PointCalculateException(string message, System.Exception innerException)
            : base(message, innerException)
        { }

        internal PointCalculateException(string message, System.Exception innerException, params string[] parameters)
            : base(message, innerException, parameters)
        { }

        internal PointCalculateException(string message, params string[] parameters)
            : base(message, parameters)
        { }
    }

    /// <summary>
    /// Base exception class for data-specific exceptions
    /// </summary>
    public abstract class PointCalculateDataException : PointCalculateException
    {
        /// <summary>
        /// Base for failures caused by the survey data itself, such as approximation or
        /// compensation, as opposed to setup or storage errors.
        /// </summary>
        internal PointCalculateDataException()
            : base()
        { }

        internal PointCalculateDataException(string message, System.Exception innerException)
            : base(message, innerException)
        { }

        internal PointCalculateDataException(string message, System.Exception innerException, params string[] parameters)
            : base(message, innerException, parameters)
        { }

        internal PointCalculateDataException(string message, params string[] parameters)
            : base(message, parameters)
        { }
    }

    /// <summary>
    /// Any exception not subclassed from <see cref="PointCalculateException">PointCalculateException</see>.
    /// </summary>
    public class UnexpectedException : PointCalculateException
    {
        /// <summary>
        /// Wraps an exception from outside this hierarchy under a fixed message and keeps it as the
        /// inner exception.
        /// </summary>
        internal UnexpectedException(System.Exception innerException)
            : base(Properties.Resources.Ex_Unexpected_exception_in_Survey_occurred, innerException)
        { }

        /// <summary>
        /// The text is passed as a format parameter of a fixed resource message, not used as the
        /// message itself.
        /// </summary>
        internal UnexpectedException(string message)
            : base(Properties.Resources.Ex_Unexpected_exception_in_Survey_occurred__0_, message)
        { }

        internal UnexpectedException()
            : base(Properties.Resources.Ex_Unexpected_exception_in_Survey_occurred)
        { }
    }

    /// <summary>
    /// Occurs when approximation has failed.
    /// </summary>
    public class ApproximationException : PointCalculateDataException
    {
        internal ApproximationException(string description)
            : base(description)
        { }

        internal ApproximationException(string message, params string[] parameters)
            : base(message, parameters)
        { }

        /// <summary>
        /// The ID is turned into a string so it can fill a placeholder in the message.
        /// </summary>
        internal ApproximationException(string message, long ID)
            : base(message, Convert.ToString(ID))
        { }
    }

    /// <summary>
    /// Occurs when the compensation process has failed.
    /// </summary>
    public class CompensationException : PointCalculateDataException
    {
        internal CompensationException(string description)
            : base(description)
        { }

        internal CompensationException(string message, params string[] parameters)
            : base(message, parameters)
        { }
    }

    /// <summary>
    /// Occurs when data was unable to parse from XML.
    /// </summary>
    public class XmlParserException : PointCalculateException
    {
        internal XmlParserException(string description)
            : base(description)
        { }

        internal XmlParserException(string message, params string[] parameters)
            : base(message, parameters)
        { }
    }

    /// <summary>
    /// Occurs when a tool module causes an error.
    /// </summary>
    public class ToolException : PointCalculateException
    {
        internal ToolException(string description)
            : base(description)
        { }

        internal ToolException(string message, params string[] parameters)
            : base(message, parameters)
        { }
    }

    /// <summary>
    /// A datafile holds invalid table structures.
    /// </summary>
    public class StructuresException : PointCalculateException
    {
        internal StructuresException(string description)
            : base(description)
        { }

        internal StructuresException(string message, params string[] parameters)
            : base(message, parameters)
        { }
    }

    /// <summary>
    /// Surveys Calculation specific parameter constraints are violated.
    /// </summary>
    public class ParametersException : PointCalculateException
    {
        internal ParametersException(string description)
            : base(description)
        { }

        internal ParametersException(string message, params string[] parameters)
            : base(message, parameters)
        { }

        internal ParametersException(string message, System.Exception innerException)
            : base(message, innerException)
        { }
    }

    /// <summary>
    /// Exceptions occured on database handling.
    /// </summary>
    public class DatabaseException : PointCalculateException
    {
        internal DatabaseException(string description)
            : base(description)
        { }

        internal DatabaseException(string message, System.Exception innerException)
            : base(message, innerException)
        { }
    }

    /// <summary>
    /// Raised when saving or loading fails; it also accepts a plain message with no format
    /// parameters.
    /// </summary>
    public class PersistenceException : PointCalculateException
    {
        internal PersistenceException()
            : base()
        { }

        internal PersistenceException(string message)
            : base(message)
        { }

        internal PersistenceException(string message, System.Exception innerException)
            : base(message, innerException)
        { }
    }

    /// <summary>
    /// The DatMeasure object is not a valid member of its class object. 
    /// Information to produce the error can be found in the ErrorInfo object.
    /// </summary>
    public class DatMeasureObjectException : PointCalculateException
    {
        internal DatMeasureObjectException()
            : base(Properties.Resources.Ex_DatMeasure_object_is_not_valid)
        { }

        /// <summary>
        /// Both values fill placeholders of the resource message; the ID is converted to text
        /// first.
        /// </summary>
        internal DatMeasureObjectException(long measureID, string propertyName)
            : base(Properties.Resources.Ex_DatMeasure_object_is_not_valid__0__1_,
            Convert.ToString(measureID), propertyName)
        { }

        /// <summary>
        /// The enum values are passed by name, so renaming an enum member changes the message text.
        /// </summary>
        internal DatMeasureObjectException(long measureID, DatTypeMeasure measureType, 
                                           long sessionID, DatTypeSession sessionType)
            : base(Properties.Resources.Ex_DatMeasure_object_is_not_valid__0__1__2__3_, 
            Convert.ToString(measureID), measureType.ToString(), 
            Convert.ToString(sessionID), sessionType.ToString())
        { }
    }

    /// <summary>
    /// The DatSession object is not a valid member of its class object. 
    /// Information to produce the error can be found 
    /// in the ErrorInfo object.
    /// </summary>
    public class DatSessionObjectException : PointCalculateException
    {
        /// <summary>
        /// Thrown by DatSessions.Add when a session still has ID -1.
        /// </summary>
        internal DatSessionObjectException()
            : base(Properties.Resources.Ex_DatSession_object_is_not_valid)
        { }

        internal DatSessionObjectException(long sessionID, string propertyName)
            : base(Properties.Resources.Ex_DatSession_object_is_not_valid__0__1_,
            Convert.ToString(sessionID), propertyName)
        { }
    }

    /// <summary>
    ///  The DatCoordinate object is not a valid member of its class object. 
    ///  Information to produce the error can be found 
    ///  in the ErrorInfo object.
    /// </summary>       
    public class DatCoordinateObjectException : PointCalculateException
    {
        internal DatCoordinateObjectException()
            : base(Properties.Resources.Ex_DatCoordinate_object_is_not_valid)
        { }

        internal DatCoordinateObjectException(long coordinateID, string propertyName)
            : base(Properties.Resources.Ex_DatCoordinate_object_is_not_valid__0__1_,
            Convert.ToString(coordinateID), propertyName)
        { }
    }

    /// <summary>
    /// The <see cref="DatCoordinate"/> object referenced by the <see cref="DatMeasure"/>
    /// object is not managed by the corresponding <see cref="ProProject"/> object.
    /// This is invalid state.
    /// </summary>
    public class DatCoordinateObjectMissingException : PointCalculateException
    {
        /// <summary>
        /// Fills the three placeholders in the order coordinate, measure, project.
        /// </summary>
        internal DatCoordinateObjectMissingException(long coordinateID, long measureID, long projectID)
            : base(Properties.Resources.Ex_DatCoordinate_object_used_in_measure_is_not_added_to_project,
            Convert.ToString(coordinateID), Convert.ToString(measureID), Convert.ToString(projectID))
        { }
    }

    /// <summary>
    /// A <see cref="DatMeasure"/> object that defines a slope distance is missing
    /// a corresponding vertical angle.
    /// </summary>
    public class DatMeasureSlopeDistanceException : PointCalculateDataException
    {
        internal DatMeasureSlopeDistanceException(long measureID)
            : base(Properties.Resources.Ex_SlopeDistanceMeasureHasNoCorrespondingVerticalAngle,
            Convert.ToString(measureID))
        { }
    }

    /// <summary>
    /// Exception if try to get the doUnitData and the unit is not defined...
    /// </summary>
    public class UnitDatUnitNullException : PointCalculateException
    {
        internal UnitDatUnitNullException()
            : base(Properties.Resources.Ex_UnitData_object_is_not_valid)
        { }
    }

    /// <summary>
    /// Constraint of a <see cref="PointCalculation.Util.ParameterValue">ParameterValue</see>
    /// object is violated.
    /// </summary>
    public class ParameterException : PointCalculateException
    {
        /// <summary>
        /// The project and parameter-set names are fixed; only the property name varies.
        /// </summary>
        internal ParameterException(string propertyName)
            : base(Properties.Resources.ExceptionMsgPointCalculationPropertyContainsAnInvalidValue,
            "ProProject", "Parameters", propertyName)
        { }
    }

    /// <summary>
    /// Raised when no reduction module matches the given ID.
    /// </summary>
    public class NoReductionModuleException : PointCalculateException
    {
        internal NoReductionModuleException(string reductionModuleID)
            : base(Properties.Resources.ExceptionMsgNoReductionModuleFoundForGivenID, reductionModuleID)
        { }
    }

    /// <summary>
    /// The message takes the missing system ID and the name of the module it was looked up in.
    /// </summary>
    public class NoReductionSystemException : PointCalculateException
    {
        internal NoReductionSystemException(string reductionSystemID, 
                                            string reductionModuleName)
            : base(Properties.Resources.ExceptionMsgNoReductionSystemFound, 
            reductionSystemID,reductionModuleName)
        { }
    }

    /// <summary>
    /// Fixed message with no parameters, used when project data as a whole fails validation.
    /// </summary>
    public class InvalidDataValidationException : PointCalculateDataException
    {
        internal InvalidDataValidationException()
            : base(Properties.Resources.Ex_InvalidDataInTheProject)
        { }
    }

    /// <summary>
    ///  The DatControlDistance object is not a valid member of its class object. 
    ///  Information to produce the error can be found 
    ///  in the ErrorInfo object.
    /// </summary>       
    public class DatControlDistanceObjectException : PointCalculateException
    {
        internal DatControlDistanceObjectException()
            : base(Properties.Resources.Ex_DatControlDistance_object_is_not_valid)
        { }

        internal DatControlDistanceObjectException(long controlDistanceId, string propertyName)
            : base(Properties.Resources.Ex_DatControlDistance_object_is_not_valid__0__1_,
            Convert.ToString(controlDistanceId), propertyName)
        { }
    }
}
