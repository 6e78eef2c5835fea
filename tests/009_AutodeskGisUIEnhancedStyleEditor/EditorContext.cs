/*
 * Supplies the IStyleEditorContext that view models are built with, and each instance has its own
 * symbol library and preview context. Static helpers build symbols and the view models of their
 * graphics. They also reach members and command types by name through reflection, including
 * non-public ones.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Gis.ObjectModels.LayerDefinition;
using Autodesk.Gis.ObjectModels.SymbolDefinition;
using Autodesk.Gis.StylePreview;
using Autodesk.Gis.UI.EnhancedStyleEditor.ViewModel;
using Autodesk.Gis.UI.StyleEditor;
using Autodesk.Gis.Utility;
using Autodesk.Spatial.Studio.UI.StyleEditor;

namespace Tests.EnhancedStyleEditor
{
    /// <summary>
    /// The context the map's style editor hands to the view models: a symbol library and the preview context.
    /// </summary>
    public class EditorContext : IStyleEditorContext
    {
        public UtilityContext UtilityContext { get; } = new UtilityContext();

        public IStylePreviewContext StylePreviewContext { get; } = new MapStylePreviewContext();

        /// <summary>
        /// A fixed value, so nothing read from the actual screen enters the tests.
        /// </summary>
        public int ScreenDpi { get { return 96; } }

        /// <summary>The view model of each graphic of a one-symbol instance, as the editor builds it.</summary>
        public static SymbolInstanceViewModel Graphic(SimpleSymbolDefinition symbolDef, int index)
        {
            var instance = new SymbolInstanceViewModel(new SymbolInstance { SymbolDefinition = symbolDef }, new EditorContext());
            // The instance's first sub-view model is the symbol; its own sub-view models are the
            // graphics in order, so index picks one of them.
            return instance.SubSymbolDefinitions[0].SubSymbolDefinitions[index];
        }

        public static SimpleSymbolDefinition Symbol(params GraphicBase[] graphics)
        {
            var symbolDef = new SimpleSymbolDefinition { Name = "S" };
            foreach (GraphicBase graphic in graphics)
                symbolDef.Graphics.GraphicBases.Add(graphic);
            return symbolDef;
        }

        public static object Call(object target, string name, params object[] args)
        {
            // Only instance methods are searched. If none has the name, method is null and Invoke
            // throws a NullReferenceException; overloads of the same name make GetMethod throw
            // AmbiguousMatchException.
            MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            object result = method.Invoke(target, args);
            return result;
        }

        public static ICommand Command(string typeName)
        {
            Type type = typeof(SymbolInstanceViewModel).Assembly.GetType("Autodesk.Gis.UI.EnhancedStyleEditor." + typeName);
            // Passing true allows a non-public parameterless constructor. The name given is
            // relative to the editor's namespace.
            return (ICommand)Activator.CreateInstance(type, true);
        }
    }
}
