// Stand-in for the framework's data utilities: unique names.
using System;
using System.Globalization;

namespace Autodesk.Map.IM.Data.Util
{
    public static class Utility
    {
        /// <summary>The name itself when <paramref name="isAccepted"/> takes it, else the name with the first accepted postfix " (2)", " (3)"...</summary>
        public static string MakeUniqueWithPostfix(string name, Func<string, bool> isAccepted)
        {
            if (isAccepted(name)) return name;
            for (int i = 2; ; i++)
            {
                string candidate = name + " (" + i.ToString(CultureInfo.InvariantCulture) + ")";
                if (isAccepted(candidate)) return candidate;
            }
        }
    }
}
