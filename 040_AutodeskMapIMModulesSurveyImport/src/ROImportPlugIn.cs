using System;

using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
	/// <summary>
	/// Class to import a message file from an construction layout instrument.
	/// </summary>
	public class ROImportPlugIn : FileFormatPlugIn
	{
		/// <summary>
		/// Counts every message inserted through InsertMessage; StartImport resets it, so the
		/// threshold applies to each import of the plug-in on its own.
		/// </summary>
		private long messageNum;
		/// <summary>
		/// With a threshold of 5 the sixth inserted message throws, so at most six messages reach
		/// the list before processing stops.
		/// </summary>
		private long messageThreshold = 5;

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="connection">connection to the database</param>
		public ROImportPlugIn(TBConnection connection)
			: base(connection)
		{
		}

		/// <summary>
		/// Implementation of file format name.
		/// </summary>
		public override string FormatName
		{
			get { return Resources.FormatNameRo; }
		}

		/// <summary>
		/// Implementation of author data.
		/// </summary>
		public override string Author
		{
			get { return Resources.AuthorRo; }
		}

		/// <summary>
		/// Start import
		/// </summary>
		/// <returns>Filter, where all points, that are part of the import have to be found in the database</returns>
		/// <remarks>
		/// If the import function returns null, then there is no known filter to find the imported points.
		/// Note that the empty string is a valid filter, which covers all features in the database.
		/// For return values see <seealso cref="Autodesk.Map.IM.Modules.Survey.ImportAPI.FileFormatPlugIn.StartImport" />.
		/// </remarks>
		public override string StartImport()
		{
			messageNum = 0;
			// Only RO and survey import exceptions are turned into collected messages; any other
			// exception leaves StartImport unhandled.
			try
			{
				ROFile file = new ROFile(this);
				file.Import();
			}
			catch (ROImportException roException)
			{
				AddErrorDataException(roException);
				// The collected message chain is added before rethrowing so the user sees every
				// inner reason.
				ThrowImportException();
			}
			catch (SurveyImportException surveyImportException)
			{
				AddErrorDataException(surveyImportException);
				ThrowImportException();
			}
			// Returning null means no filter is known for locating the imported points.
			return null;
		}

		private void MessageEventHandler(string message, params string[] parameters)
		{
			// A null array goes to the overload without formatting, so braces in the message text
			// are not treated as format items.
			if (parameters != null)
				InsertMessage(message, parameters);
			else
				InsertMessage(message);
		}

		/// <summary>
		/// Add an error message to the message list of current instance and check if the message threshold is exceeded.
		/// If threshold is exceeded, a message exception will be thrown.
		/// </summary>
		/// <param name="message">message</param>
		/// <exception cref="MessageException">
		/// A message exception is a as StartImport handled exception and interrupts the processing of the input file.
		/// This exception can occur every time when a new message is inserted and also when threshold is exceeded.
		/// </exception>
		internal void InsertMessage(string message)
		{
			AddErrorMessage(message);
			// The message is stored first and counted second, so the message that crosses the
			// threshold is still shown.
			messageNum++;
			if (messageNum > messageThreshold)
			{
				throw new MessageException(messageThreshold);
			}
		}

		/// <summary>
		/// Add an error message to the message list of current instance and check if the message threshold is exceeded.
		/// If threshold is exceeded, a message exception will be thrown.
		/// </summary>
		/// <exception cref="MessageException">
		/// A message exception is a as StartImport handled exception and interrupts the processing of the input file.
		/// This exception can occur every time when a new message is inserted and also when threshold is exceeded.
		/// </exception>
		internal void InsertMessage(string message, params string[] parameters)
		{
			// string.Format throws if the message refers to more parameters than were passed.
			AddErrorMessage(string.Format(message, parameters));
			messageNum++;
			if (messageNum > messageThreshold)
			{
				throw new MessageException(messageThreshold);
			}
		}

		/// <param name="dataException">Exception to be added to error message list.</param>
		private void AddErrorDataException(System.Exception dataException)
		{
			System.Collections.Generic.List<string> exceptionMessages = new System.Collections.Generic.List<string>();
			// Walks the whole InnerException chain, outermost first, and joins the texts with
			// newlines into one entry, e.g. "A\nB".
			for (System.Exception currentException = dataException; currentException != null; currentException = currentException.InnerException)
			{
				exceptionMessages.Add(currentException.Message);
			}
			AddErrorMessage(string.Join("\n", exceptionMessages.ToArray()));
		}
	}
}
