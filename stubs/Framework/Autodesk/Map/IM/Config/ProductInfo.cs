// Stand-in for the framework's product information: which product this process runs as.
using System.Text.RegularExpressions;

namespace Autodesk.Map.IM.Config
{
    public static class ProductInfo
    {
        public static Product CurrentlyRunning { get; private set; }

        /// <summary>The running product's name, made from its enum name ("IndustryModelData" gives "Industry Model Data").</summary>
        public static string CurrentProductName
        {
            get { return Regex.Replace(CurrentlyRunning.ToString().Replace('_', ' '), "(?<=[a-z])(?=[A-Z])", " "); }
        }

        /// <summary>The name of the client product the user runs (the running product's).</summary>
        public static string ClientProductName => CurrentProductName;

        /// <summary>The name of the running product's administration program.</summary>
        public static string AdminProductName => CurrentProductName + " Administrator";
        /// <summary>The user name an enterprise login starts with: the user's own.</summary>
        public static string DefaultEnterpriseUserName => System.Environment.UserName;

        public static void SetCurrentlyRunningProduct(Product product)
        {
            CurrentlyRunning = product;
        }
    }
}
