/*
 * Converts an AutoCAD database object into a geometry plus a list of attributes chosen by the
 * object's exact runtime type. Points and block references get a single ORIENTATION attribute from
 * their rotation. Multiline and single-line text get orientation, label text and a
 * horizontal/vertical alignment pair, and any other type gets an empty list. The constructor is
 * private, so Create is the only way to build an instance. Create calls the geometry converter,
 * then CreateTextAttributes, which asks GetTopobaseAlignment to turn the attachment point into
 * alignment keywords.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.GeometryConverter.Factory;
using Autodesk.Map.IM.Graphic;
using System;
using System.Collections.Generic;

#nullable disable
namespace Autodesk.Map.IM.GwsInterface;

public class GwsTopobaseGeometryAttributes
{
  private Geometry _geometry;
  private List<GwsAttribute> _gwsAttributes;

  public static GwsTopobaseGeometryAttributes Create(DBObject dbObject)
  {
    // A null object throws ArgumentNullException before the converter factory is used.
    if ((DisposableWrapper) null == (DisposableWrapper) dbObject)
      throw new ArgumentNullException(nameof (dbObject));
    Geometry geometry = GeometryConverterFactory.Instance.GetConverter(GeometryConverterFactory.ConverterType.Geometry).ConvertFrom((object) dbObject);
    List<GwsAttribute> gwsAttributes = new List<GwsAttribute>();
    // Types must match exactly. A type derived from DBPoint, BlockReference, MText or DBText
    // passes through every branch and keeps the empty list, though its geometry is still
    // converted.
    if (((object) dbObject).GetType() == typeof (DBPoint))
    {
      DBPoint dbPoint = (DBPoint) dbObject;
      // The rotation is a double, so the double constructor tags it Double and stores it as
      // invariant text.
      GwsAttribute gwsAttribute = new GwsAttribute("ORIENTATION", dbPoint.EcsRotation, false);
      gwsAttributes.Add(gwsAttribute);
    }
    else if (((object) dbObject).GetType() == typeof (BlockReference))
    {
      BlockReference blockReference = (BlockReference) dbObject;
      GwsAttribute gwsAttribute = new GwsAttribute("ORIENTATION", blockReference.Rotation, false);
      gwsAttributes.Add(gwsAttribute);
    }
    else if (((object) dbObject).GetType() == typeof (MText))
    {
      MText mtext = (MText) dbObject;
      // MText supplies Location and Attachment, and DBText supplies Position and Justify. Both
      // produce the same four text attributes.
      gwsAttributes = GwsTopobaseGeometryAttributes.CreateTextAttributes((System.ValueType) mtext.Location, mtext.Rotation, mtext.Contents, mtext.Attachment);
    }
    else if (((object) dbObject).GetType() == typeof (DBText))
    {
      DBText dbText = (DBText) dbObject;
      gwsAttributes = GwsTopobaseGeometryAttributes.CreateTextAttributes((System.ValueType) dbText.Position, dbText.Rotation, dbText.TextString, dbText.Justify);
    }
    return new GwsTopobaseGeometryAttributes(geometry, gwsAttributes);
  }

  public Geometry Geometry => this._geometry;

  public List<GwsAttribute> GwsAttributes => this._gwsAttributes;

  private GwsTopobaseGeometryAttributes(
    Geometry geometry,
    List<GwsAttribute> gwsAttributes)
  {
    this._geometry = geometry;
    this._gwsAttributes = gwsAttributes;
  }

  /// <summary>
  /// Builds four attributes in a fixed order: ORIENTATION and LABEL_TEXT flagged non-internal, then
  /// HORIZONTAL_ALIGNMENT and VERTICAL_ALIGNMENT flagged internal.
  /// </summary>
  private static List<GwsAttribute> CreateTextAttributes(
    System.ValueType position,
    double rotation,
    string text,
    AttachmentPoint attachmentPoint)
  {
    // Both nulls are always replaced, because GetTopobaseAlignment assigns both values in every
    // switch branch, including default.
    string hAlignment = (string) null;
    string vAlignment = (string) null;
    List<GwsAttribute> textAttributes = new List<GwsAttribute>();
    GwsAttribute gwsAttribute1 = new GwsAttribute("ORIENTATION", rotation, false);
    textAttributes.Add(gwsAttribute1);
    GwsAttribute gwsAttribute2 = new GwsAttribute("LABEL_TEXT", text, false);
    textAttributes.Add(gwsAttribute2);
    GwsTopobaseGeometryAttributes.GetTopobaseAlignment(attachmentPoint, ref hAlignment, ref vAlignment);
    textAttributes.Add(new GwsAttribute("HORIZONTAL_ALIGNMENT", hAlignment, true));
    textAttributes.Add(new GwsAttribute("VERTICAL_ALIGNMENT", vAlignment, true));
    return textAttributes;
  }

  /// <summary>
  /// Maps an attachment point to a horizontal keyword (Left, Center, Right) and a vertical keyword
  /// (Top, Halfline, Bottom, Baseline). The Top, Middle, Bottom and Base rows keep their left,
  /// center or right column, with Middle becoming Halfline and Base becoming Baseline. Every Align,
  /// Fit and Mid variant collapses to Center with its row's vertical keyword, so BaseFit gives
  /// Center and Baseline.
  /// </summary>
  private static void GetTopobaseAlignment(
    AttachmentPoint attachmentPoint,
    ref string hAlignment,
    ref string vAlignment)
  {
    switch (attachmentPoint)
    {
      case AttachmentPoint.TopLeft:
        hAlignment = "Left";
        vAlignment = "Top";
        break;
      case AttachmentPoint.TopCenter:
        hAlignment = "Center";
        vAlignment = "Top";
        break;
      case AttachmentPoint.TopRight:
        hAlignment = "Right";
        vAlignment = "Top";
        break;
      case AttachmentPoint.MiddleLeft:
        hAlignment = "Left";
        vAlignment = "Halfline";
        break;
      case AttachmentPoint.MiddleCenter:
        hAlignment = "Center";
        vAlignment = "Halfline";
        break;
      case AttachmentPoint.MiddleRight:
        hAlignment = "Right";
        vAlignment = "Halfline";
        break;
      case AttachmentPoint.BottomLeft:
        hAlignment = "Left";
        vAlignment = "Bottom";
        break;
      case AttachmentPoint.BottomCenter:
        hAlignment = "Center";
        vAlignment = "Bottom";
        break;
      case AttachmentPoint.BottomRight:
        hAlignment = "Right";
        vAlignment = "Bottom";
        break;
      case AttachmentPoint.BaseLeft:
        hAlignment = "Left";
        vAlignment = "Baseline";
        break;
      case AttachmentPoint.BaseCenter:
        hAlignment = "Center";
        vAlignment = "Baseline";
        break;
      case AttachmentPoint.BaseRight:
        hAlignment = "Right";
        vAlignment = "Baseline";
        break;
      case AttachmentPoint.BaseAlign:
        hAlignment = "Center";
        vAlignment = "Baseline";
        break;
      case AttachmentPoint.BottomAlign:
        hAlignment = "Center";
        vAlignment = "Bottom";
        break;
      case AttachmentPoint.MiddleAlign:
        hAlignment = "Center";
        vAlignment = "Halfline";
        break;
      case AttachmentPoint.TopAlign:
        hAlignment = "Center";
        vAlignment = "Top";
        break;
      case AttachmentPoint.BaseFit:
        hAlignment = "Center";
        vAlignment = "Baseline";
        break;
      case AttachmentPoint.BottomFit:
        hAlignment = "Center";
        vAlignment = "Bottom";
        break;
      case AttachmentPoint.MiddleFit:
        hAlignment = "Center";
        vAlignment = "Halfline";
        break;
      case AttachmentPoint.TopFit:
        hAlignment = "Center";
        vAlignment = "Top";
        break;
      case AttachmentPoint.BaseMid:
        hAlignment = "Center";
        vAlignment = "Baseline";
        break;
      case AttachmentPoint.BottomMid:
        hAlignment = "Center";
        vAlignment = "Bottom";
        break;
      case AttachmentPoint.MiddleMid:
        hAlignment = "Center";
        vAlignment = "Halfline";
        break;
      case AttachmentPoint.TopMid:
        hAlignment = "Center";
        vAlignment = "Top";
        break;
      // Any other value, such as an undefined enum number, gets Center and Halfline, the same as
      // MiddleCenter.
      default:
        hAlignment = "Center";
        vAlignment = "Halfline";
        break;
    }
  }
}
