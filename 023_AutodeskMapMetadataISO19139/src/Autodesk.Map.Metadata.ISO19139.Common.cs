using System.Text;
using System.Resources;
using System.Globalization;

using Autodesk.Map.Metadata;

namespace Autodesk.Map.Metadata.ISO19139
{
	/// <summary>
	/// A helper class to facilitate the localization of the ISO19139 resources.
	/// </summary>
	public class ResourceMgr
	{
          //singleton pattern
          protected static ResourceMgr _instance;

		/// <summary>
		/// The underlying resource manager 
		/// </summary>
		protected ResourceManager _pResourceManager;

		/// <summary>
		/// An instance of CultureInfo 
		/// </summary>
		protected CultureInfo _pCultureInfo;

		/// <summary>
		/// Constructor
		/// </summary>
		protected ResourceMgr()
		{
			_pCultureInfo = null;
			// The base name must match the embedded ISO19139Res resources. GetType().Assembly is
			// the assembly of the runtime type, so a subclass from another assembly looks there
			// instead.
			_pResourceManager = new ResourceManager("Autodesk.Map.Metadata.ISO19139." +
				"ISO19139Res", GetType().Assembly);
		}

          /// <summary>
          /// Singleton instance
          /// </summary>
          public static ResourceMgr Instance 
          { 
              get 
              { 
                  if(_instance == null)
                  {
                      _instance = new ResourceMgr();
                  }
              
                  return _instance; }
          }

		/// <summary>
		/// Creates a new object which is then initialized to the
		/// resource identified by name. If CultureInfo is not set
		/// returns with the default resource.
		/// </summary>
		/// <param name="name">Resource identifier</param>
		/// <returns></returns>
		public object GetObject(string name)
        {
            // With no culture set, ResourceManager uses the thread's current UI culture, falling
            // back to the neutral resources.
            if (CultureInfo != null)
            {
                return ResourceManager.GetObject(name, CultureInfo);
            }
            else
            {
                return ResourceManager.GetObject(name);
            }
        }

		/// <summary>
		/// Creates a new object which is then initialized to the
		/// resource identified by name. If CultureInfo is not set
		/// returns with the default resource.
		/// </summary>
		/// <param name="name">Resource identifier</param>
		/// <returns></returns>
		public System.IO.UnmanagedMemoryStream GetStream(string name)
        {
            // Returns null when no resource has this name.
            if (CultureInfo != null)
            {
                return ResourceManager.GetStream(name, CultureInfo);
            }
            else
            {
                return ResourceManager.GetStream(name);
            }
        }

		/// <summary>
		/// Gets the string value for the specified name in either 
		/// culture dependent resources or in the assembly's default 
		/// manifest resources.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public string GetString(string name)
        {
            string sRetVal;
            if (CultureInfo != null)
            {
                sRetVal = ResourceManager.GetString(name, CultureInfo);
            }
            else
            {
                sRetVal = ResourceManager.GetString(name);
            }
            // ResourceManager returns null when no culture in the fallback chain has the name, so
            // callers always get a string, empty for a missing key.
            if (sRetVal == null)
                sRetVal = string.Empty;

            return sRetVal;
        }


		/// <summary>
		/// Returns the underlying ResourceManager instance
		/// </summary>
		public ResourceManager ResourceManager
        {
 	        get 
             {
                // _pResourceManager is protected, so a subclass may clear it. This rebuilds it
                // with the same base name.
                if (_pResourceManager == null)
                {
                    _pResourceManager = new ResourceManager("Autodesk.Map.Metadata.ISO19139." +
                        "ISO19139Res", GetType().Assembly);
                }
                return _pResourceManager; 
            }
        }

		/// <summary>
		/// A CultureInfo object is set, the default resource managers
		/// will use this object
		/// </summary>
		public CultureInfo CultureInfo
        {
            get { return _pCultureInfo; }
            // The setting lives on the shared instance, so it changes lookups for every caller.
            // Null restores the current UI culture.
            set { _pCultureInfo = value; }
        }
    }

    /// <summary>
    /// ISO19139 metadata element types
    /// </summary>
    public enum ISO19139ElementType
    {
	    ISO19139_CharacterString,
	    ISO19139_CodeList,
	    ISO19139_Enumeration,
	    ISO19139_Integer,
	    ISO19139_Double,
	    ISO19139_Decimal,
	    ISO19139_Boolean
    }
}
