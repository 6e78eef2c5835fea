// Stand-in for the CAD host's user configuration section: named properties and subsections.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public interface IConfigurationSection
    {
        IConfigurationSection OpenSubsection(string name);

        object ReadProperty(string name, object defaultValue);

        void WriteProperty(string name, object value);
    }
}
