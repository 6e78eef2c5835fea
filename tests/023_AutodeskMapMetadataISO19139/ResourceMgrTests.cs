/*
 * Checks that the resource manager is one shared instance, and that an unknown key gives an empty
 * string from GetString and null from GetObject and GetStream, both in the default culture and
 * with German set. The culture is set back to null in finally, because later tests share the
 * instance.
 */
using System.Globalization;
using Autodesk.Map.Metadata.ISO19139;
using Xunit;

namespace Tests.ISO19139
{
    public class ResourceMgrTests
    {
        [Fact]
        public void MissingKeysGiveAnEmptyStringInAnyCulture()
        {
            var mgr = ResourceMgr.Instance;
            Assert.Same(mgr, ResourceMgr.Instance);
            Assert.Equal("", mgr.GetString("NoSuchKey"));
            Assert.Null(mgr.GetObject("NoSuchKey"));
            mgr.CultureInfo = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("", mgr.GetString("NoSuchKey"));
                Assert.Null(mgr.GetStream("NoSuchKey"));
            }
            finally { mgr.CultureInfo = null; }
        }
    }
}
