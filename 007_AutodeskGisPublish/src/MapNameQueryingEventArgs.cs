using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish
{
    public class MapNameQueryingEventArgs : HandlableEventArgs
    {
        private List<string> mNameList;
        private ReadOnlyCollection<string> mReadonlyNameList;
        private int mSelectedIndex;

        /// <summary> Initializes a new instance of the MapNameQueryingEventArgs class. </summary>
        /// <param name="names"> the array of string. </param>
        public MapNameQueryingEventArgs(IEnumerable<string> names)
        {
            // The names are copied first, so the list can be checked and a later change by the
            // caller has no effect here.
            List<string> nameList = new List<string>(names);
            mNameList = nameList;
            // An empty list is rejected even though the exception type says null, because MapName
            // indexes the list and needs at least one entry.
            if (0 == nameList.Count)
            {
                throw new ArgumentNullException("names");
            }

            mReadonlyNameList = new ReadOnlyCollection<string>(mNameList);
            mSelectedIndex = 0;
        }

        /// <summary> Gets or sets the map name on which the user can do any modifications. </summary>
        public string MapName
        {
            get { return mNameList[mSelectedIndex]; }
            set
            {
                // Matching is case-sensitive and picks the first match, so a duplicate name always
                // selects its earliest position.
                int index = mNameList.IndexOf(value);
                if (-1 == index)
                {
                    throw new ArgumentException(string.Format(Resources.MapNameQueryingEventArgs_NameNotInList, value));
                }
                else
                {
                    mSelectedIndex = index;
                }
            }
        }

        /// <summary> Gets a readonly collection containing the names. </summary>
        public IList<string> NameList
        {
            get { return mReadonlyNameList; }
        }
    }
}
