namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.Util
{
    using System;
    using System.Data;

    /// <summary>Adds the values of an INSERT as command parameters; NaN and null are written as NULL.</summary>
    internal static class CommandParameters
    {
        internal static void Add(IDbCommand command, string name, object value)
        {
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            if (value == null || (value is double && double.IsNaN((double)value)))
            {
                parameter.Value = DBNull.Value;
            }
            else
            {
                parameter.Value = value;
            }
            command.Parameters.Add(parameter);
        }
    }
}
