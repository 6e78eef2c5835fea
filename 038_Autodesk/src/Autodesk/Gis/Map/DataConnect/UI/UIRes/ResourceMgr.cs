namespace Autodesk.Gis.Map.DataConnect.UI.UIRes
{
    using System.Globalization;
    using System.IO;
    using System.Resources;

    /// <summary>
    /// This class can be used to access managed resources at run time.
    /// </summary>
    internal class ResourceMgr
    {
        protected ResourceMgr()
        {
            _pCultureInfo = null;
            // The base name must match the embedded resource name, or every lookup fails.
            _pResourceManager = new ResourceManager("Autodesk.Gis.Map.DataConnect.UI.AcMapDataConnectUIRes", GetType().Assembly);
        }
  
        /// <summary>
        /// Returns singleton instance of this class.
        /// </summary>
        static public ResourceMgr Instance
        {
            get
            {
                // Created on first access and shared afterwards; no lock is taken.
                if (null == _instance)
                {
                    _instance = new ResourceMgr();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns a resource as an object (e.g icon, image, xlt, etc.)
        /// </summary>
        /// <param name="name">The resource to load</param>
        /// <returns>The resource loaded, or null if the resource is not found</returns>
        public object GetObject(string name)
        {
            object o;
            // When no culture is set, ResourceManager uses the current UI culture.
            if (null != _pCultureInfo)
            {
                o = ResourceManager.GetObject(name, _pCultureInfo);
            }
            else
            {
                o = ResourceManager.GetObject(name);
            }
            return o;
        }

        /// <summary>
        /// Returns a resource as a stream
        /// </summary>
        /// <param name="name">The resource to load</param>
        /// <returns>The resource loaded, or null if the resource is not found</returns>
        public UnmanagedMemoryStream GetStream(string name)
        {
            UnmanagedMemoryStream o;
            if (null != _pCultureInfo)
            {
                // Returns null when the resource is missing; ResourceManager throws if the
                // resource exists but is not a stream.
                o = ResourceManager.GetStream(name, _pCultureInfo);
            }
            else
            {
                o = ResourceManager.GetStream(name);
            }
            return o;
        }

        /// <summary>
        /// Returns a resource as a string
        /// </summary>
        /// <param name="name">The resource to load</param>
        /// <returns>The resource loaded, or string.Empty if the resource is not found</returns>
        public string GetString(string name)
        {
            string s;
            if (null != _pCultureInfo)
            {
                s = ResourceManager.GetString(name, _pCultureInfo);
            }
            else
            {
                s = ResourceManager.GetString(name);
            }

            // A missing string becomes empty, so callers cannot tell a missing string from an
            // empty one.
            if (null == s)
            {
                s = string.Empty;
            }
            return s;
        }

        /// <summary>
        /// Returns the resource manager for this assembly.
        /// </summary>
        public ResourceManager ResourceManager
        {
            get
            {
                // The field is protected, so it is rebuilt here if a subclass cleared it.
                if (null == _pResourceManager)
                {
                    _pResourceManager = new ResourceManager("Autodesk.Gis.Map.DataConnect.UI.AcMapDataConnectUIRes", GetType().Assembly);
                }
                return _pResourceManager;
            }
        }

        /// <summary>
        /// Returns and optionally sets the culture info used for getting the resource.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get
            {
                return _pCultureInfo;
            }

            set
            {
                // The culture applies to every later lookup through the shared instance.
                _pCultureInfo = value;
            }
        }

        protected static ResourceMgr _instance = null;
        protected ResourceManager _pResourceManager;
        protected CultureInfo _pCultureInfo;
    }
}
