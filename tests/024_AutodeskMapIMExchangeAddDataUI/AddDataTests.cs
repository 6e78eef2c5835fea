using System.Linq;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Exchange.AddData;
using Autodesk.Map.IM.Exchange.AddData.UI;
using Xunit;
using Xunit.Abstractions;

namespace Tests.AddDataUI
{
    [Collection("Framework start")]
    public class AddDataTests
    {
        private readonly ITestOutputHelper output;

        public AddDataTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        [Fact]
        public void Probe()
        {
            using (var water = new WaterFixture())
            {
                PluginManager manager = water.PluginManager;
                output.WriteLine("plugins: " + string.Join(",", manager.SourcePlugIns.Select(p => p.Name)) + " / " + string.Join(",", manager.TargetPlugIns.Select(p => p.Name)));
                output.WriteLine("target: " + manager.ActiveTarget);
                try
                {
                    water.Application.Services.GetService<ICommandRegistry>().Execute("MAPCONVERTTOMODEL");
                }
                catch (System.Exception e) { output.WriteLine("threw " + e); }
                output.WriteLine("errors: " + string.Join(" | ", ManagedInternal.ErrorStackWrapper.ErrorStack.Entries));
                output.WriteLine("menu: " + string.Join(",", water.Document.Menus.Item(Autodesk.Map.IM.Forms.DocumentContextMenuType.DesktopLayout).MenuItems.Item(Autodesk.Map.IM.Forms.NamedMenuItemType.File).MenuItems.Cast<object>().Count()));
            }
        }
    }
}
