// Stand-in for the framework's logging set-up: configures log4net for the running product.
using System;
using System.IO;
using log4net;
using log4net.Config;

namespace Autodesk.Map.IM.Logging
{
    public static class Log4Net
    {
        /// <summary>
        /// Reads the log4net section of the program's config file when it has one, else logs to
        /// the console; the product name goes into the log context.
        /// </summary>
        public static void Configure(string productName)
        {
            GlobalContext.Properties["product"] = productName;
            var repository = LogManager.GetRepository(typeof(Log4Net).Assembly);
            string config = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            if (config != null && File.Exists(config) && File.ReadAllText(config).Contains("<log4net"))
                XmlConfigurator.Configure(repository, new FileInfo(config));
            else
                BasicConfigurator.Configure(repository);
        }
    }
}
