// Stand-in for the framework's form locator: ties a window of a plug-in to the connection of its document, so that it is found (and placed) with the document.
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;

namespace Autodesk.Map.IM.Forms
{
    public class FormLocator
    {
        private static readonly ConditionalWeakTable<IDbConnection, List<FormLocator>> Located = new ConditionalWeakTable<IDbConnection, List<FormLocator>>();

        public FormLocator(IDbConnection connection, object window, string name = "", bool savePosition = true)
        {
            Window = window;
            Name = name;
            SavePosition = savePosition;
            lock (Located)
            {
                Located.GetOrCreateValue(connection).Add(this);
            }
        }

        public object Window { get; }

        public string Name { get; }

        public bool SavePosition { get; }

        /// <summary>The windows tied to the connection, in the order they were.</summary>
        public static IList<FormLocator> GetLocators(IDbConnection connection)
        {
            lock (Located)
            {
                return Located.GetOrCreateValue(connection).ToArray();
            }
        }
    }
}
