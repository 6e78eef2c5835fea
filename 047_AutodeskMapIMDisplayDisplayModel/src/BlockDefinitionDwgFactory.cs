namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// <see cref="IBlockDefinitionDwg"></see>
    /// </summary>
    public static class BlockDefinitionDwgFactory
    {
        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns></returns>
        public static IBlockDefinitionDwg Create()
        {
            return new BlockDefinitionDwg();
        }
    }
}
