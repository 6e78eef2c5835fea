/*
 * Hands out the internal FilterSetterExtension as the public IFilterSetterExtension, built either
 * for a whole display model or for one display model map layer.
 */
namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    public static class FilterSetterExtensionFactory
    {
        public static IFilterSetterExtension Create(IDisplayModel displayModel)
        {
            return new FilterSetterExtension(displayModel);
        }

        public static IFilterSetterExtension Create(IDisplayModelMapLayer displayModelMapLayer)
        {
            return new FilterSetterExtension(displayModelMapLayer);   
        }
    }
}
