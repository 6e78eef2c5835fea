/*
 * Static helpers for the provider named by FDO_PROVIDER_NAME: building a read-only FILE connection
 * string from a path, exposing one shared list of names, and checking whether a site connection
 * offers that provider.
 */
using System.Collections.Generic;
using Autodesk.Gis.Publish.Res;
using Autodesk.MapGuide.Studio.Feature;
using Autodesk.MapGuide.Studio.Site;

namespace Autodesk.Gis.Publish
{
    public class DesignServiceHelper
    {
        public static string GetConnectionString(string dwgPath)
        {
            // A null path becomes empty, so null gives "FILE=;ReadOnly=true" while "a.dwg" gives
            // "FILE=a.dwg;ReadOnly=true".
            if (null == dwgPath)
            {
                dwgPath = string.Empty;
            }
            return string.Format("FILE={0};ReadOnly=true", dwgPath);
        }

        public static List<string> DisabledEnablerNameList
        {
            get
            {
                // The list is created on first access without locking and the same instance is
                // returned every time, so callers share and modify one list.
                if (null == mDisabledEnablerNameList)
                {
                    mDisabledEnablerNameList = new List<string>();
                }
                return mDisabledEnablerNameList;
            }
        }

        internal static bool ContainDesignServiceProvider(SiteConnection siteConnection)
        {
            // A null connection short-circuits to false before the provider lookup runs.
            return (null != siteConnection && null != FeatureSource.GetFeatureProvider(DesignServiceHelper.FDO_PROVIDER_NAME, siteConnection));
        }

        private static bool mInited = false;

        public static readonly string FDO_PROVIDER_NAME = "Autodesk.DesignService";
        public static readonly string FDO_PROVIDER_DLL_NAME = "AcDsDesignService.dll";
        private static List<string> mDisabledEnablerNameList;
    }
}
