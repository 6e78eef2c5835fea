/*
 * Two non-generic comparers that order resource and folder entries. Resource entries are compared
 * by type and then by name, or by name and then by type, depending on the flag given at
 * construction. Folder entries are compared by name only.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.MapGuide.Studio.Site;

namespace Autodesk.Gis.Publish.UI
{
    class ResourceInfoComparer : IComparer
    {
        private bool sortByType;

        /// <summary>
        /// Construct default comparer.
        /// </summary>
        public ResourceInfoComparer(bool sortByType)
        {
            this.sortByType = sortByType;
        }

        /// <summary>
        /// Compare two object.
        /// </summary>
        public int Compare(object object0, object object1)
        {
            int result = 0;
            ResourceInfo resInfo0 = object0 as ResourceInfo;
            ResourceInfo resInfo1 = object1 as ResourceInfo;

            if (sortByType)
            {
                // The sign of the type difference sets the order. For example, types 3 and 1 give
                // 2, which is positive, so object0 sorts after object1.
                result = resInfo0.ResourceType - resInfo1.ResourceType;
                if (result == 0)
                {
                    // string.Compare uses the current culture and is case-sensitive, and a null
                    // name sorts before any non-null name.
                    result = string.Compare(resInfo0.Name, resInfo1.Name);
                }
            }
            else
            {
                result = string.Compare(resInfo0.Name, resInfo1.Name);
                // Entries with equal names fall back to type, so the order between them is still
                // defined.
                if (result == 0)
                {
                    result = resInfo0.ResourceType - resInfo1.ResourceType;
                }
            }
            return result;
        }
    }

    class FolderInfoComparer : IComparer
    {
        /// <summary>
        /// Construct default comparer.
        /// </summary>
        public FolderInfoComparer()
        {
        }

        /// <summary>
        /// Compare two object.
        /// </summary>
        public int Compare(object object0, object object1)
        {
            int result = 0;
            FolderInfo resInfo0 = object0 as FolderInfo;
            FolderInfo resInfo1 = object1 as FolderInfo;
            result = string.Compare(resInfo0.Name, resInfo1.Name);
            return result;
        }
    }
}
