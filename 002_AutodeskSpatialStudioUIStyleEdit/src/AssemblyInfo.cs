#pragma warning disable 1591

namespace Autodesk.Spatial.Studio.UI.StyleEditor {
    
    /// <summary>
    /// <para>A derived class from <see cref="Autodesk.Gis.StylePreview.IStylePreviewContext"/> used
    /// by the Style Editor to customize dynamic previews of style configurations.</para>  
    /// </summary> 
    public class MapStylePreviewContext : Autodesk.Gis.StylePreview.IStylePreviewContext {  
        /// <summary>
        /// <para>Creates a new instance of the <see cref="MapStylePreviewContext"/> class.</para>
        /// </summary>
        /// <remarks>
        /// <para>This is the default constructor.</para>
        /// </remarks>
        public MapStylePreviewContext() {

        }
    }
}

#pragma warning restore 1591
