namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
  /// <summary>
  /// Container of constant values.
  /// </summary>
  public class Constant
  {
    /// <summary>
    /// Constant for: not used double value.
    /// User may use these constant to reset a double to default value
    /// </summary>
    public static double NullDouble = double.MinValue;

    /// <summary>
    /// Constant for: not used Integer value.
    /// User may use these constant to reset a integer to default value
    /// </summary>
    public static int NullInt = int.MinValue;

    /// <summary>
    /// Constant for: not used Long value.
    /// User may use these constant to reset a long to default value
    /// </summary>
    public static long NullLong = long.MinValue;
  }
}
