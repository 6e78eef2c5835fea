/*
 * Formats grid cell values according to a DataGridCustomSetting. The converter is built with the
 * setting, and each binding passes the column index as its parameter. Convert first converts the
 * value to the column's unit with ConvertToDataGridCustomSettingUnit, then applies the column's
 * format from GetGridViewColumnFormat, or localizes an enum when the column has no format. A null
 * value, a missing setting or a non-int parameter leaves the value unchanged.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using DataGridCustomSetting = Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting.DataGridCustomSetting;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Tools.Localization;

namespace Autodesk.Map.IM.Modules.Survey.Client.Converters
{
    [Obfuscation(Exclude = true)]
    class Number2GridViewCustomSettingsConverter : IValueConverter
    {
        #region Members

        /// <summary>
        /// May be null, in which case both helpers return their defaults and values pass through
        /// unconverted.
        /// </summary>
        private DataGridCustomSetting gridViewCustomSetting;

        #endregion

        public Number2GridViewCustomSettingsConverter(DataGridCustomSetting gridViewCustomSetting)
        {
            this.gridViewCustomSetting = gridViewCustomSetting;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return value;
            if (parameter == null) return value;

            int columnDataIndex = -1;
            if (parameter is int)
            {
                // The parameter must be a boxed int; Convert.ToInt16 narrows it, so an index above
                // 32767 throws OverflowException.
                columnDataIndex = System.Convert.ToInt16(parameter);
            }
            else
            {
                return value;
            }
            
            if (columnDataIndex > -1)
            {
                #region 進行單位轉換

                value = ConvertToDataGridCustomSettingUnit(value, columnDataIndex);
                string format = GetGridViewColumnFormat(columnDataIndex);

                #endregion
                // When there is both a value and a format, double, long, int and string values get
                // NullableValue display text and decimals use the binding culture. Any other type,
                // enums included, throws NotSupportedException.
                if (value != null && !string.IsNullOrEmpty(format))
                {
                    if (value is double || value is long || value is int || value is string)
                    {
                        Autodesk.Map.IM.Modules.Survey.API.Util.NullableValue nValue =
                            new Autodesk.Map.IM.Modules.Survey.API.Util.NullableValue(value, format, culture);

                        return nValue.DisplayValue;
                    }
                    else if (value is decimal)
                    {
                        return ((decimal) value).ToString(format, culture);
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }
                else if (value is Enum)
                {
                    // An enum is localized only when the column has no format.
                    return EnumLocalize.GetEnumDescription(value as Enum);
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Public so callers can apply the unit step without formatting. It returns the value
        /// unchanged when the value is null, the index is negative or no setting exists.
        /// </summary>
        public object ConvertToDataGridCustomSettingUnit(object value, int columnIndex)
        {
            #region 如果任何一個參數是null, 則直接返回原值

            if (value == null || columnIndex < 0 || gridViewCustomSetting == null) return value;

            #endregion

            // Length and angle columns rescale only double values, and only when the setting's
            // default unit differs from the column's unit; the stored value is taken to be in the
            // default unit.
            switch (gridViewCustomSetting.ColumnUnitType[columnIndex])
            {
                #region 長度單位

                case GridColumnUnitType.Length:
                    DataGridCustomColumnSetting gridColumnSetting = gridViewCustomSetting[columnIndex];

                    //讀取列的格式單位與數據格式單位做比較, 如果不同則進行單位轉換
                    if (gridViewCustomSetting.DefaultLength !=
                        gridColumnSetting.UnitLength && value.GetType() == typeof(double))
                    {
                        value = Conversion.FromUnitToUnit((double) value,
                                                          gridViewCustomSetting.DefaultLength,
                                                          gridColumnSetting.UnitLength);
                    }

                    break;

                #endregion

                #region 角度單位

                case GridColumnUnitType.Angle:
                    DataGridCustomColumnSetting gridColumnSetting2 = gridViewCustomSetting[columnIndex];

                    //讀取列的格式單位與數據格式單位作比較, 如果不同則進行單位轉換
                    if (gridViewCustomSetting.DefaultAngle !=
                        gridColumnSetting2.UnitAngle && value.GetType() == typeof(double))
                    {
                        value = Conversion.FromUnitToUnit((double) value,
                                                          gridViewCustomSetting.DefaultAngle,
                                                          gridColumnSetting2.UnitAngle);
                    }

                    break;

                #endregion

                #region 面單位

                // Area, DMS and azimuth columns throw NotSupportedException, which propagates out
                // of Convert.
                case GridColumnUnitType.Area:
                    throw new NotSupportedException();

                #endregion

                #region 坡度單位

                case GridColumnUnitType.Fraction:
                    // Passing the value's own type as the target makes
                    // Fraction2PercentageConverter return a number of the same type, so 0.05
                    // becomes 5.0 for the column format to render. A string value throws there,
                    // and NaN or null-like numbers come back unscaled.
                    Fraction2PercentageConverter converter = new Fraction2PercentageConverter();
                    value = converter.Convert(value, value.GetType(), null, System.Globalization.CultureInfo.CurrentCulture);
                    break;

                #endregion

                #region DMS

                case GridColumnUnitType.DMS:
                    throw new NotSupportedException();

                #endregion

                #region Azimuth

                case GridColumnUnitType.Azimuth:
                    throw new NotSupportedException();

                #endregion

                #region 默認顯示

                // Other unit types return at once without conversion.
                default:
                    return value;
                    
                #endregion
            }

            return value;
        }

        /// <summary>
        /// Returns null when the index is negative, no setting exists or the column entry is null,
        /// and Convert then skips formatting.
        /// </summary>
        private string GetGridViewColumnFormat(int columnIndex)
        {
            string format = null;
            if (columnIndex < 0 || gridViewCustomSetting == null) return format;

            if (gridViewCustomSetting[columnIndex] != null)
            {
                format = gridViewCustomSetting[columnIndex].Format;
            }

            return format;
        }
    }
}
