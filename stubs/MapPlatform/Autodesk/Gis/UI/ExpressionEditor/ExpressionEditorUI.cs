// Stand-in for the map platform's expression editor dialog: edits the expression text and accepts it once the context finds no error in it.
using System.Windows.Forms;

namespace Autodesk.Gis.UI.ExpressionEditor
{
    public class ExpressionEditorUI : Form
    {
        private readonly EvaluatorContextBase context;
        private readonly TextBox expressionBox = new TextBox { Dock = DockStyle.Top, Multiline = true, Height = 80 };
        private readonly Label messageLabel = new Label { Dock = DockStyle.Top };

        public ExpressionEditorUI(EvaluatorContextBase context) : this(context, string.Empty)
        {
        }

        public ExpressionEditorUI(EvaluatorContextBase context, string expression)
        {
            this.context = context;
            expressionBox.Text = expression;
            var okButton = new Button { Text = "OK", Dock = DockStyle.Bottom };
            var cancelButton = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            okButton.Click += (sender, e) => Accept();
            Controls.AddRange(new Control[] { messageLabel, expressionBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>The expression text, as accepted.</summary>
        public string ExpressionValue
        {
            get { return expressionBox.Text; }
            set { expressionBox.Text = value; }
        }

        /// <summary>Closes with OK when the context finds no error in the text, else shows the error.</summary>
        public void Accept()
        {
            ValidateDetails details = context.ValidateExpression(ExpressionValue);
            if (details.State == ValidateReturnType.ReturnType_NoError)
                DialogResult = DialogResult.OK;
            else
                messageLabel.Text = details.Message;
        }
    }
}
