using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Map.IM.MapConnector.MapEditor {
  #region MapEditorResults

  /// <summary>
  /// Object to wrap up a Double value that was returned from a <see cref="Autodesk.AutoCAD.EditorInput.Editor"/>.
  /// </summary>
  public class MapEditorDoubleResult {
    private PromptResult editorResult;
    private double transformedResult;
    private double originalResult;

    /// <summary>
    /// Creates a new instance of <see cref="MapEditorDoubleResult"/> for situations where the result did not get transformed.
    /// </summary>
    /// <param name="result">The <see cref="PromptResult"/> returned by the editor call.</param>
    /// <param name="originalResult">The value within the <see cref="PromptResult"/> to use as transformed result.</param>
    public MapEditorDoubleResult(PromptResult result, double originalResult) 
        : this (result, originalResult, originalResult) {
    }

    /// <summary>
    /// Creates a new instance of <see cref="MapEditorDoubleResult"/> with the given arguments.
    /// </summary>
    /// <param name="result">The <see cref="PromptResult"/> returned by the editor call.</param>
    /// <param name="originalResult">The value within the <see cref="PromptResult"/>.</param>
    /// <param name="transformedResult">The transformed value.</param>
    public MapEditorDoubleResult(PromptResult result, double originalResult, double transformedResult) {
      this.editorResult = result;
      this.originalResult = originalResult;
      this.transformedResult = transformedResult;
    } 


    /// <summary>
    /// <see cref="PromptResult"/>to hold the returned result for the given value.
    /// </summary>
    public PromptResult EditorResult {
      get { return editorResult; }
    }

    /// <summary>
    /// Gets the transformed value.
    /// </summary>
    public double TransformedResult {
      get { return transformedResult; }
    }

    /// <summary>
    /// Gets the original value.
    /// </summary>
    public double OriginalResult {
      get { return originalResult; }
    }
  }

  #endregion
}
