namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// Factory class for creating DisplayModelMapLayer
    /// </summary>
    public static class DisplayModelMapLayerFactory
    {
        /// <summary>
        /// Create a new DisplayModelMapLayer
        /// </summary>
        public static IDisplayModelMapLayer Create()
        {
            // Create a new DisplayModelMapLayer and return it.
            return new DisplayModelMapLayer();
        }
    }
}
