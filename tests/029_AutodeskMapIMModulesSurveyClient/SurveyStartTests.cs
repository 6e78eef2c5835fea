using System.Linq;
using System.Reflection;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.PlugInCaller;
using Autodesk.Map.IM.Sys;
using Xunit;

namespace Tests.SurveyClient
{
    /// <summary>
    /// The framework start with the client's assembly among the plug-in assemblies. The survey plug-in holds its WPF
    /// window in a field, so a runtime without WPF (Mono) cannot load its class: the start logs it and goes on.
    /// </summary>
    [Collection("Framework start")]
    public class SurveyStartTests
    {
        [Fact]
        public void FrameworkStart_GoesOnWhenThePlugInClassCannotBeLoaded()
        {
            Assembly client = typeof(ImportPlugInCaller).Assembly;

            using (var application = new Application(LocalSysConnectionManager.Instance.LocalSysConnection, new[] { client }))
            {
                Assert.Same(application, Application.Active);
                Assert.Empty(application.Documents);
            }
        }
    }
}
