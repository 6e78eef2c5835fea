/*
 * Holds one column/value pair for a feature attribute and always stores the value as text, next to
 * a native type tag. The three constructors choose the tag from the overload used (string, long or
 * double) and format numbers with the invariant culture. DataValueInt64 turns the text back into a
 * number only for Int64-tagged values. The Internal flag is set once at construction and read
 * through an internal property.
 */
using static Autodesk.Map.IM.Map.MapInterface;
using System;
using System.Globalization;
using System.Runtime.InteropServices;

#nullable disable
namespace Autodesk.Map.IM.GwsInterface;

public class GwsAttribute
{
  private bool isInternal;
  private NativeEntity.NativeDataType _dataType;
  private string _dataColumn;
  private string _dataValue;

  public NativeEntity.NativeDataType DataType => this._dataType;

  public string DataColumn => this._dataColumn;

  public string DataValue => this._dataValue;

  public long DataValueInt64
  {
    get
    {
      long num;
      // Gives long.MinValue when the text is null or empty, the tag is not Int64, or parsing
      // fails. For example, a double-tagged "3" still returns long.MinValue.
      if (!string.IsNullOrEmpty(this._dataValue) && NativeEntity.NativeDataType.NativeDataTypeInt64 == this._dataType)
      {
        long result;
        if (long.TryParse(this._dataValue, out result))
        {
          num = result;
        }
        else
        {
          num = long.MinValue;
        }
      }
      else
      {
        num = long.MinValue;
      }
      return num;
    }
  }

  internal GwsAttribute(string dataColumn, string dataValue, [MarshalAs(UnmanagedType.U1)] bool isInternal)
  {
    this.isInternal = isInternal;
    this._dataType = NativeEntity.NativeDataType.NativeDataTypeString;
    this._dataColumn = dataColumn;
    this._dataValue = dataValue;
  }

  internal GwsAttribute(string dataColumn, long dataValue, [MarshalAs(UnmanagedType.U1)] bool isInternal)
  {
    long num = dataValue;
    string str = num.ToString((IFormatProvider) CultureInfo.InvariantCulture);
    this.isInternal = isInternal;
    this._dataType = NativeEntity.NativeDataType.NativeDataTypeInt64;
    this._dataColumn = dataColumn;
    this._dataValue = str;
  }

  internal GwsAttribute(string dataColumn, double dataValue, [MarshalAs(UnmanagedType.U1)] bool isInternal)
  {
    double num = dataValue;
    // Invariant formatting keeps the decimal point fixed, so 1.5 is stored as "1.5" whatever the
    // thread culture is.
    string str = num.ToString((IFormatProvider) CultureInfo.InvariantCulture);
    this.isInternal = isInternal;
    this._dataType = NativeEntity.NativeDataType.NativeDataTypeDouble;
    this._dataColumn = dataColumn;
    this._dataValue = str;
  }

  internal bool Internal
  {
    [return: MarshalAs(UnmanagedType.U1)] get => this.isInternal;
  }

  private void CtorInit(
    NativeEntity.NativeDataType dataType,
    string dataColumn,
    string dataValue,
    [MarshalAs(UnmanagedType.U1)] bool isInternal)
  {
    this.isInternal = isInternal;
    this._dataType = dataType;
    this._dataColumn = dataColumn;
    this._dataValue = dataValue;
  }
}
