// Stand-in for the framework's data model code of a document: the code of one installed module.
namespace Autodesk.Map.IM.Data
{
    public class DataModelCode
    {
        public DataModelCode(string code)
        {
            Code = code;
        }

        public string Code { get; }
    }
}
