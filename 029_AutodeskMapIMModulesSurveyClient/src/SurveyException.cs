/*
 * Defines the survey client's exception types. Two abstract bases sit under
 * IndustryModelException, one for general application errors and one for data and file errors.
 * Each concrete exception passes a fixed message from Properties.Resources to one of these bases,
 * sometimes with an inner exception or extra string parameters. Every base constructor only
 * forwards its arguments to IndustryModelException.
 */
using Autodesk.Map.IM.Exception;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Modules.Survey.Client
{
    #region class SurveyApplicationException

    /// <summary>
    /// Root of the survey exception tree, so callers can catch all survey-specific errors with one
    /// handler.
    /// </summary>
    public abstract class SurveyApplicationException : IndustryModelException
    {
        #region Constructors

        public SurveyApplicationException()
        { }

        /// <summary>
        /// The inner exception may be null. The parameters array is handed on unchanged, as an
        /// empty array when the caller gives none.
        /// </summary>
        public SurveyApplicationException([NotNull] string message, [CanBeNull] System.Exception innerException,
            params string[] parameters)
            : base(message, innerException, parameters)
        { }

        /// <summary>
        /// Used when there is no inner exception. Because of the params array, a call with only a
        /// message resolves here and passes an empty parameters array.
        /// </summary>
        public SurveyApplicationException([NotNull] string message, [NotNull] params string[] parameters)
            : base(message, parameters)
        { }

        #endregion
    }
    #endregion

    #region class SurveyApplicationDataException

    /// <summary>
    /// Intermediate base that groups the errors from loading or saving the internal XML database
    /// and from loading compensation results.
    /// </summary>
    public abstract class SurveyApplicationDataException : SurveyApplicationException
    {
        #region Constructors

        public SurveyApplicationDataException()
        { }

        public SurveyApplicationDataException([NotNull] string message, [CanBeNull] System.Exception innerException,
            params string[] parameters)
            : base(message, innerException, parameters)
        { }

        public SurveyApplicationDataException([NotNull] string message, [NotNull] params string[] parameters)
            : base(message, parameters)
        { }

        #endregion
    }
    #endregion

    #region class UnexpectedException

    /// <summary>
    /// Indicate an unexpected error
    /// </summary>
    public class UnexpectedException : SurveyApplicationException
    {
        #region Constructors

        /// <summary>
        /// Resolves to the base overload with an inner exception and passes no parameters.
        /// </summary>
        public UnexpectedException(System.Exception innerException)
            : base(Properties.Resources.ExceptionMsgUnexpectedExceptionInSurvey, innerException)
        { }

        /// <summary>
        /// The given string is not used as the message text. It is passed as the single entry of
        /// the parameters array, and the resource text stays the message.
        /// </summary>
        public UnexpectedException(string message)
            : base(Properties.Resources.ExceptionMsgUnexpectedExceptionInSurvey, message)
        { }

        /// <summary>
        /// Resolves to the message-only base overload with an empty parameters array.
        /// </summary>
        public UnexpectedException()
            : base(Properties.Resources.ExceptionMsgUnexpectedExceptionInSurvey)
        { }

        #endregion
    }
    #endregion

    #region class WizardStepAbortException

    /// <summary>
    /// Exception to tell the foundation to abort the wizard
    /// </summary>
    public class WizardStepAbortException : SurveyApplicationException
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardStepAbortException"/> class.
        /// </summary>
        public WizardStepAbortException()
            : base(Properties.Resources.ExceptionMsgWizardStepAbort)
        { }

        #endregion
    }
    #endregion

    #region class LoadXmlFileException

    /// <summary>
    /// Exception if we can't load the internal database as xml file
    /// </summary>
    public class LoadXmlFileException : SurveyApplicationDataException
    {
        #region Constructors

        /// <summary>
        /// Wraps the exception raised while loading, so the original cause stays available through
        /// the inner exception.
        /// </summary>
        public LoadXmlFileException(System.Exception innerException)
            : base(Properties.Resources.ExceptionMsgCanNotLoadXmlFile, innerException)
        { }

        #endregion
    }
    #endregion

    #region class SaveXmlFileException

    /// <summary>
    /// Exception if we can't save the internal database as xml file
    /// </summary>
    public class SaveXmlFileException : SurveyApplicationDataException
    {
        #region Constructors

        public SaveXmlFileException(System.Exception innerException)
            : base(Properties.Resources.ExceptionMsgCanNotSaveXmlFile, innerException)
        { }

        #endregion
    }
    #endregion

    #region class EmptyXmlFileException

    /// <summary>
    /// Exception if the file not contains a valid root tag
    /// </summary>
    public class EmptyXmlFileException : SurveyApplicationDataException
    {
        #region Constructors

        /// <summary>
        /// Carries no inner exception, because this condition is found by inspecting the file's
        /// content rather than raised by a failing call.
        /// </summary>
        public EmptyXmlFileException()
            : base(Properties.Resources.ExceptionMsgEmptyXmlFile)
        { }

        #endregion
    }
    #endregion

    #region class LoadingCompensationResultException

    /// <summary>
    /// Exception if the compensation result cannot be loaded from a file.
    /// </summary>
    public class LoadingCompensationResultException : SurveyApplicationDataException
    {
        #region Constructors

        public LoadingCompensationResultException(System.Exception innerException)
            : base(Properties.Resources.ExceptionMsgLoadingCompensationResult, innerException)
        { }

        #endregion
    }
    #endregion
}
