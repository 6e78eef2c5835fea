/*
 * Combo box that claims Enter and Escape as its own input keys, so they reach its key handling
 * instead of being taken by the form; every other key follows the base class rule.
 */
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class ComboBoxInputKey : ComboBoxEx
	{
        public ComboBoxInputKey()
        {
        }

        private void ReleaseResources()
        {
        }

        protected override bool IsInputKey(Keys keyData)
        {
            bool isInputKey = true;
            // Only an exact Enter or Escape matches; a combination such as Shift+Enter goes to the
            // base rule.
            if (keyData != Keys.Enter && keyData != Keys.Escape)
            {
                isInputKey = base.IsInputKey(keyData);
            }
            return isInputKey;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
