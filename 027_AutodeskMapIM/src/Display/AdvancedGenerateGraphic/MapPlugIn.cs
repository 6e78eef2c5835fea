using System;
using System.Windows.Forms;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Forms;
using Autodesk.Map.IM.Forms;

namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic
{
    /// <summary>
    /// The plug-in of the advanced graphics generation: registers the command TBGENERATEGRAPHICADVANCED, which asks in a
    /// <see cref="GraphicGenerationForm"/> for the area of a document and then draws the display model filtered by it.
    /// </summary>
    public class MapPlugIn : ApplicationPlugIn
    {
        internal const string CommandName = "TBGENERATEGRAPHICADVANCED";

        public override void OnLoad(object sender, EventArgs e)
        {
            base.OnLoad(sender, e);
            Application.Services.GetService<ICommandRegistry>().Register(CommandName, null, GenerateGraphic);
        }

        public override void OnUnload(object sender, EventArgs e)
        {
            Application.Services.GetService<ICommandRegistry>()?.Unregister(CommandName, null);
            base.OnUnload(sender, e);
        }

        private void GenerateGraphic(params object[] args)
        {
            // The form hands the area chosen (its SRID and polygon) back when it is closed by Generate.
            var form = new GraphicGenerationForm(this);
            if (form.IsInitialized && form.ShowDialog() == DialogResult.OK)
            {
                form.GenerateGraphics(form.SRID, form.ViewportPolygon);
            }
        }
    }
}
