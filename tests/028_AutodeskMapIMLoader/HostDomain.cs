using System;
using System.Reflection;

namespace Tests.Loader
{
    /// <summary>
    /// The CAD host of the loader's tests, in an application domain of its own: the loader listens to every application
    /// the framework starts, as in the host, so the other parts' tests (which start applications of other products)
    /// run beside it undisturbed.
    /// </summary>
    internal static class HostDomain
    {
        private static AppDomain domain;

        /// <summary>Runs the static method of the type in the host's domain; what it throws fails the test.</summary>
        public static void Run(Type type, string method)
        {
            if (domain == null)
                domain = AppDomain.CreateDomain("host", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("type", type.AssemblyQualifiedName);
            domain.SetData("method", method);
            domain.SetData("error", null);
            domain.DoCallBack(Invoke);
            var error = (string)domain.GetData("error");
            if (error != null)
                throw new Xunit.Sdk.XunitException(error);
        }

        private static void Invoke()
        {
            AppDomain current = AppDomain.CurrentDomain;
            try
            {
                Type.GetType((string)current.GetData("type"))
                    .GetMethod((string)current.GetData("method"), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                    .Invoke(null, null);
            }
            catch (TargetInvocationException ex)
            {
                current.SetData("error", ex.InnerException.ToString());
            }
        }
    }
}
