/*
 * Pairs an add-data profile schema, fixed at construction, with a settable flag recording whether
 * it is referenced.
 */
using Autodesk.Map.IM.Exchange.AddData.Framework;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    internal class ProfileHolder
    {
        internal ProfileHolder(AddDataProfileSchema profileSchema)
        {
            Profile = profileSchema;
        }

        internal AddDataProfileSchema Profile { get; private set; }
        internal bool IsReferenced { get; set; }
    }
}
