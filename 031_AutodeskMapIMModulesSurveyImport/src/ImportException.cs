namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
  using JetBrains.Annotations;

  using System;
  using System.Globalization;

  using Properties;

  /// <summary>
  /// FieldDataImport Exception for generic plugins.
  /// </summary>
  public abstract class SurveyImportException : Autodesk.Map.IM.Exception.IndustryModelException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SurveyImportException"/> class.
    /// </summary>
    public SurveyImportException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SurveyImportException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="innerException">The inner exception.</param>
    /// <param name="parameters">Parameters from the resource.</param>
    public SurveyImportException(string message, [CanBeNull] Exception innerException, params string[] parameters)
      : base(message, innerException, parameters)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SurveyImportException"/> class.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="parameters">Parameters from the resource.</param>
    public SurveyImportException(string message, params string[] parameters)
      : base(message, parameters)
    {
    }
  }

  /// <summary>
  /// Exception for invalid imports
  /// </summary>
  public class ImportException : SurveyImportException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ImportException" /> class.
    /// </summary>
    /// <param name="message">The error message.</param>
    public ImportException(string message)
      : base(string.Format(CultureInfo.CurrentCulture, Resources.ImportException, message))
    {
    }
  }

  /// <summary>
  /// Exception for invalid measurments
  /// </summary>
  public class ImportMeasurementException : SurveyImportException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ImportMeasurementException"/> class.
    /// </summary>
    /// <param name="fidSession">FID of session</param>
    /// <param name="identifier">Identifier of station..</param>
    /// <param name="message">The message.</param>
    public ImportMeasurementException(long fidSession, string identifier, string message)
      : base(string.Format(CultureInfo.CurrentCulture, Resources.MeasurementAndSessionNumber, Convert.ToString(fidSession), identifier, message))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ImportMeasurementException"/> class.
    /// </summary>
    /// <param name="fidSession">FID of session</param>
    /// <param name="identifier">Identifier of station..</param>
    /// <param name="message">The message.</param>
    /// <param name="messageParams">Parameters of message</param>
    public ImportMeasurementException(long fidSession, string identifier, string message, params string[] messageParams)
      : base(string.Format(CultureInfo.CurrentCulture, Resources.MeasurementAndSessionNumber, Convert.ToString(fidSession), identifier, string.Format(CultureInfo.CurrentCulture, message, messageParams)))
    {
    }
  }
}
