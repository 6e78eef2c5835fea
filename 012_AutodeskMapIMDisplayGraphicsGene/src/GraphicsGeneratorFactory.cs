/*
 * Kept for older callers, this static accessor does not hold an instance of its own; on each read
 * it looks up IGraphicsGenerator in the active application's service registry.
 */
using System;
using Autodesk.Map.IM.Forms;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Provides access to the IGraphicsGenerator service for programs where it has not been registered as a service.
    /// </summary>
    [Obsolete("No longer supported; the graphic generator is no longer a singleton. It is a service instead, use Application.Services.GetService<IGraphicsGenerator>().")]
    public static class GraphicsGeneratorFactory
    {
        [Obsolete("No longer supported; the graphic generator is no longer a singleton. It is a service instead, use Application.Services.GetService<IGraphicsGenerator>().")]
        public static IGraphicsGenerator Instance
        {
            // Never returns null: it throws NotSupportedException when there is no active
            // application or when no IGraphicsGenerator service is registered.
            get
            {
                Application application = Application.Active;
                if (ReferenceEquals(null, application))
                {
                    throw new NotSupportedException("No active application found in obsolete call.");
                }
                IGraphicsGenerator service = application.Services.GetService<IGraphicsGenerator>();
                if (ReferenceEquals(null, service))
                {
                    throw new NotSupportedException("No IGraphicsGenerator service found in obsolete call.");
                }
                return service;
            }
        }
    }
}
