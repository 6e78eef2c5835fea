/*
 * Wraps a schema string whose value must be one of eleven curve interpolation names; constructors
 * given a value check it against the name table and throw when it is absent, while the
 * parameterless constructor skips the check.
 */
using System;
using Autodesk.Map.IM.Exchange.XmlSpy2008Schema.Types;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{



  public class CurveInterpolationType : SchemaString
  {
     /// <summary>
     /// Members follow the order of sEnumValues, so a member's integer value indexes its name, and
     /// EnumValueCount equals the table length of 11.
     /// </summary>
     public enum EnumValues
     {
        elinear,
        egeodesic,
        ecircularArcPoints,
        ecircularArcPointWithBulge,
        ecircularArcCenterPointWithRadius,
        eelliptical,
        eclothoid,
        econic,
        epolynomialSpline,
        ecubicSpline,
        erationalSpline,
        EnumValueCount
     }
     
     public static string[] sEnumValues = new string[] { 
	"linear",
		"geodesic",
		"circularArcPoints",
		"circularArcPointWithBulge",
		"circularArcCenterPointWithRadius",
		"elliptical",
		"clothoid",
		"conic",
		"polynomialSpline",
		"cubicSpline",
		"rationalSpline"
     };

     public CurveInterpolationType()
     {
     }

     public CurveInterpolationType(string newValue) : base(newValue) 
     {
          Validate();
     }

     public CurveInterpolationType(SchemaString newValue) : base(newValue) 
     {
          Validate();
     }
     
     public static int GetEnumerationCount() 
     {
       return sEnumValues.Length;
     }
     
     /// <summary>
     /// An index outside 0 to 10 throws IndexOutOfRangeException.
     /// </summary>
     public static string GetEnumerationValue(int index) 
     {
       return sEnumValues[index]; 
     }
     
     /// <summary>
     /// Comparison is exact and case-sensitive, so "Linear" fails, and null matches nothing.
     /// </summary>
     public static bool IsValidEnumerationValue(string val) 
     {
       foreach (string currentVal in sEnumValues) 
       {
            if (val == currentVal) 
                return true;
       }
       return false;
     }
     
     public  void Validate() 
     {
     	if(!IsValidEnumerationValue(ToString())) 
	{
		throw new System.Exception("Value of " + "CurveInterpolationType" + " is invalid.");
	}
     }
  }
}
