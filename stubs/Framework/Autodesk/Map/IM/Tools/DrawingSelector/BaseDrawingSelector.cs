// Stand-in for the framework's drawing selector: a drawing file chosen (or given), its embedded databases extracted and validated by the subclass.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.Tools.DrawingSelector
{
    public abstract class BaseDrawingSelector
    {
        /// <summary>The kinds of files a selected drawing's embedded data is extracted to.</summary>
        public enum DrawingExtensions
        {
            SQLite,
        }

        private readonly string temporaryFolder = Path.Combine(Path.GetTempPath(), "DrawingSelector", Guid.NewGuid().ToString("N"));

        /// <summary>Whether an opened drawing's extracted files are validated (on until switched off).</summary>
        public bool IsValidationEnabled { get; set; } = true;

        /// <summary>
        /// Opens the drawing <paramref name="drawingFile"/> or, when empty, the one the user names at the command line's prompt:
        /// its embedded files are extracted and, when validation is on, validated; false with a message otherwise.
        /// </summary>
        public bool OpenDrawing(out IList<string> extractedFiles, out string message, DrawingExtensions extension,
            string drawingFile, string initialDirectory, string title, FileAccess fileAccess)
        {
            extractedFiles = null;
            message = null;
            if (string.IsNullOrEmpty(drawingFile))
            {
                ICommandAdapter commandLine = ServiceRegistry.GlobalServices.GetService<ICommandAdapter>();
                string answer = commandLine?.GetCommandParameter(string.IsNullOrEmpty(title) ? "Drawing file:" : title);
                if (string.IsNullOrEmpty(answer))
                    return false;
                drawingFile = Path.Combine(initialDirectory ?? string.Empty, answer);
            }
            if (!ReadDrawingIntoMemoryAndExtractSqliteFiles(drawingFile, out extractedFiles, out message, fileAccess))
                return false;
            return !IsValidationEnabled || Validate(out message);
        }

        /// <summary>Writes a drawing held as bytes to a temporary file of the name and returns its path.</summary>
        public string GetDrawingFromByteArray(byte[] drawing, string fileName)
        {
            string folder = Directory.CreateDirectory(Path.Combine(GetSqliteFileTemporaryFolder(), Guid.NewGuid().ToString("N"))).FullName;
            string path = Path.Combine(folder, fileName);
            File.WriteAllBytes(path, drawing);
            return path;
        }

        public abstract bool ReadDrawingIntoMemoryAndExtractSqliteFiles(string selectedDrawingFile, out IList<string> extractedSqliteFiles, out string message, FileAccess fileAccess = FileAccess.ReadWrite);

        public abstract bool Validate(out string message);

        /// <summary>The folder (made when missing) the selector extracts files to.</summary>
        protected string GetSqliteFileTemporaryFolder()
        {
            return Directory.CreateDirectory(temporaryFolder).FullName;
        }

        protected void DeleteExtractedSqliteFiles(IList<string> files)
        {
            foreach (string file in files)
            {
                if (!string.IsNullOrEmpty(file) && File.Exists(file))
                    File.Delete(file);
            }
        }
    }
}
