/*
 * Class-only attribute that attaches a GUID string to a class, returned unchanged by ClassGuid.
 */
using System;

#nullable disable
namespace Autodesk.Map.IM.GwsInterface;

[AttributeUsage(AttributeTargets.Class)]
public class GwsGuidClassAttribute : Attribute
{
  private string classGuid;

  public GwsGuidClassAttribute(string guid) => this.classGuid = guid;

  public string ClassGuid => this.classGuid;
}
