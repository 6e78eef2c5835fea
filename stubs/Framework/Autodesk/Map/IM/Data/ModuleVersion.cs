// Stand-in for the framework's version entry of a data model module in a document: the module's code and name.
namespace Autodesk.Map.IM.Data
{
    public class ModuleVersion
    {
        public ModuleVersion(string code, string moduleName)
        {
            Code = code;
            ModuleName = moduleName;
        }

        public string Code { get; }

        public string ModuleName { get; }
    }
}
