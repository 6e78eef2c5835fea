/*
 * Checks that the event arguments keep the native pointer and ownership flag given to their
 * non-public constructor, while the public parameterless constructor leaves a zero pointer and no
 * auto-delete.
 */
using System;
using System.Reflection;
using Autodesk.Gis.Map.Platform.DataExchange;
using Xunit;

namespace Tests.DataExchange
{
    public class FeatureCancelledEventArgsTests
    {
        [Fact]
        public void ArgumentsKeepTheNativePointerAndOwnership()
        {
            // Activator with BindingFlags.NonPublic reaches the non-public constructor that takes
            // a pointer and an auto-delete flag.
            var wrapped = (FeatureCancelledEventArgs)Activator.CreateInstance(typeof(FeatureCancelledEventArgs),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { new IntPtr(0x1234), true }, null);
            Assert.Equal(new IntPtr(0x1234), wrapped.GetDisposableObject());
            Assert.True(wrapped.AutoDelete);

            var empty = new FeatureCancelledEventArgs();
            Assert.Equal(IntPtr.Zero, empty.GetDisposableObject());
            Assert.False(empty.AutoDelete);
        }
    }
}
