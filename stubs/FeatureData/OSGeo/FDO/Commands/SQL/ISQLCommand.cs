// Stand-in for the feature data objects pass-through SQL command.
namespace OSGeo.FDO.Commands.SQL
{
    public interface ISQLCommand : ICommand
    {
        string SQLStatement { get; set; }

        int ExecuteNonQuery();
    }
}
