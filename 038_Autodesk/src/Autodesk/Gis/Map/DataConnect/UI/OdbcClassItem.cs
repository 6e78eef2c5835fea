/*
 * Holder for a class name, a geometric property name, X, Y and Z column names and an identity
 * string collection; the constructor sets only ClassName.
 */
namespace Autodesk.Gis.Map.DataConnect.UI;


using System.Collections.Specialized;
public class OdbcClassItem {
    
    public string ClassName;
    
    public string GeometricPropertyName;
    
    public string XColumnName;
    
    public string YColumnName;
    
    public string ZColumnName;
    
    public StringCollection Identity;
    
    public OdbcClassItem(string name) {
        this.ClassName = name;
    }
}
