// Stand-in for the CAD host's database object: the base of everything a drawing holds; knows its database, id and handle.
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBObject : Drawable
    {
        public Database Database { get; private set; }

        public ObjectId ObjectId { get; private set; }

        public Handle Handle => new Handle(ObjectId.OldIdPtr.ToInt64());

        public bool IsErased { get; private set; }

        /// <summary>Whether the object was opened for write.</summary>
        public bool IsWriteEnabled { get; internal set; }

        /// <summary>The id of the object's extension dictionary; null until one is made.</summary>
        public ObjectId ExtensionDictionary { get; private set; }

        /// <summary>Makes the object's extension dictionary unless it has one.</summary>
        public void CreateExtensionDictionary()
        {
            if (ExtensionDictionary.IsNull)
                ExtensionDictionary = Database.AddDBObject(new DBDictionary());
        }

        public void UpgradeOpen()
        {
            IsWriteEnabled = true;
        }

        public void Erase()
        {
            Erase(true);
        }

        /// <summary>Erases the object, or brings an erased one back.</summary>
        public void Erase(bool erasing)
        {
            IsErased = erasing;
        }

        private ResultBuffer xData;

        /// <summary>
        /// The object's extended data: runs of values, each starting with the name of the application that
        /// wrote it. Setting it replaces the runs of the applications it names and keeps the others.
        /// </summary>
        public ResultBuffer XData
        {
            get { return xData == null ? null : new ResultBuffer(xData.AsArray()); }
            set
            {
                if (value == null)
                    return;
                var kept = new System.Collections.Generic.List<TypedValue>();
                var replaced = new System.Collections.Generic.HashSet<string>(Runs(value).Keys);
                foreach (var run in Runs(xData))
                {
                    if (!replaced.Contains(run.Key))
                        kept.AddRange(run.Value);
                }
                // A run of an application name alone (no values) removes that application's data.
                foreach (var run in Runs(value))
                {
                    if (run.Value.Count > 1)
                        kept.AddRange(run.Value);
                }
                xData = kept.Count == 0 ? null : new ResultBuffer(kept.ToArray());
            }
        }

        /// <summary>The run of extended data the application wrote (its name first); null when it wrote none.</summary>
        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            System.Collections.Generic.List<TypedValue> run;
            return Runs(xData).TryGetValue(applicationName, out run) ? new ResultBuffer(run.ToArray()) : null;
        }

        private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<TypedValue>> Runs(ResultBuffer buffer)
        {
            var runs = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<TypedValue>>(System.StringComparer.OrdinalIgnoreCase);
            System.Collections.Generic.List<TypedValue> current = null;
            if (buffer == null)
                return runs;
            foreach (TypedValue value in buffer.AsArray())
            {
                if (value.TypeCode == (short)DxfCode.ExtendedDataRegAppName)
                    runs[(string)value.Value] = current = new System.Collections.Generic.List<TypedValue>();
                if (current != null)
                    current.Add(value);
            }
            return runs;
        }

        /// <summary>A copy of the object that belongs to no drawing yet.</summary>
        public override object Clone()
        {
            var copy = (DBObject)base.Clone();
            copy.Detach();
            return copy;
        }

        /// <summary>Forgets the drawing and id (for a copy that is to be added anew).</summary>
        internal void Detach()
        {
            Database = null;
            ObjectId = ObjectId.Null;
            ExtensionDictionary = ObjectId.Null;
            IsErased = false;
        }

        internal void SetOwner(Database database, ObjectId id)
        {
            Database = database;
            ObjectId = id;
        }
    }
}
