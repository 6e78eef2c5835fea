using System;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.Loader
{
    /// <summary>
    /// A service meeting the interface of IRegistryService
    /// </summary>
    class RegistryService : IRegistryService
    {
        #region Public Methods

        /// <summary>
        /// Gets the active instance of the service
        /// </summary>
        public ServiceRegistry Active
        {
            // Resolves the registry on every read, so it follows whichever Application is active
            // at that moment and returns null before one exists.
            get
            {
                Application app = Application.Active;

                if (app != null)
                {
                    return app.Services;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Determines whether a service is compatible with this registry.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <returns>
        ///     <c>true</c> if the service is compatible; otherwise, <c>false</c>.
        /// </returns>
        public bool IsCompatible(IService service)
        {
            // Every service is accepted; this registry never rejects a type.
            return true;
        }

        /// <summary>
        /// Registers all services that are available within the application.
        /// </summary>
        public void RegisterRequiredServices()
        {
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
