// Stand-in for the CAD host's prompts of a jig: a sample reads one answer from the host's input.
namespace Autodesk.AutoCAD.EditorInput
{
    public class JigPrompts
    {
        private readonly Editor editor;

        internal JigPrompts(Editor editor)
        {
            this.editor = editor;
        }

        /// <summary>The answer of the last sample.</summary>
        internal PromptPointResult LastResult { get; private set; }

        /// <summary>Reads a point or one of the keywords; an empty answer gives None when null responses are accepted.</summary>
        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            var pointOptions = new PromptPointOptions(options.Message)
            {
                AllowNone = (options.UserInputControls & UserInputControls.NullResponseAccepted) != 0
            };
            foreach (Keyword keyword in options.Keywords)
                pointOptions.Keywords.Add(keyword.GlobalName, keyword.LocalName);
            LastResult = editor.GetPoint(pointOptions);
            return LastResult;
        }
    }
}
