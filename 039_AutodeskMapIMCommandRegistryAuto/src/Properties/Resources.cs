// Strongly typed access to the part's string resources (Resources.resx).
namespace Autodesk.Map.IM.CommandRegistry.AutoCAD.Properties
{
    internal class Resources
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Autodesk.Map.IM.CommandRegistry.AutoCAD.Properties.Resources", typeof(Resources).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to The command is not permitted..</summary>
        internal static string CommandNotPermitted => ResourceManager.GetString("CommandNotPermitted", Culture);
        /// <summary>Looks up a localized string similar to Enter feature class name:.</summary>
        internal static string EnterFeatureClassName => ResourceManager.GetString("EnterFeatureClassName", Culture);
        /// <summary>Looks up a localized string similar to Select fly-in.</summary>
        internal static string FlyIn => ResourceManager.GetString("FlyIn", Culture);
        /// <summary>Looks up a localized string similar to Invalid feature class name..</summary>
        internal static string InvalidFeatureClassName => ResourceManager.GetString("InvalidFeatureClassName", Culture);
        /// <summary>Looks up a localized string similar to Invalid fly-in name..</summary>
        internal static string InvalidFlyInName => ResourceManager.GetString("InvalidFlyInName", Culture);
        /// <summary>Looks up a localized string similar to Invalid keyword..</summary>
        internal static string InvalidLocalKeyword => ResourceManager.GetString("InvalidLocalKeyword", Culture);
        /// <summary>Looks up a localized string similar to There is no active document..</summary>
        internal static string NoActiveDocument => ResourceManager.GetString("NoActiveDocument", Culture);
        /// <summary>Looks up a localized string similar to Unknown command "{0}"..</summary>
        internal static string UnknownCommand => ResourceManager.GetString("UnknownCommand", Culture);
        /// <summary>Looks up a localized string similar to Unknown fly-in: {0}.</summary>
        internal static string UnknownFlyIn => ResourceManager.GetString("UnknownFlyIn", Culture);
    }
}
