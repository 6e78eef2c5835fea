// Stand-in for the framework's variable: a named value of the document, for all users or for one user, kept in the TB_VARIABLE table.
namespace Autodesk.Map.IM.Data
{
    public class Variable
    {
        private readonly TBConnection connection;

        public Variable(TBConnection connection, string name, string value, string userId, string description)
        {
            this.connection = connection;
            Name = name;
            Value = value;
            UserId = userId;
            Description = description;
        }

        public string Name { get; }

        public string Value { get; set; }

        /// <summary>The user the variable belongs to; null for a variable of all users.</summary>
        public string UserId { get; }

        public string Description { get; }

        /// <summary>Stores the value.</summary>
        public void Update()
        {
            connection.Variables.Store(this);
        }
    }
}
