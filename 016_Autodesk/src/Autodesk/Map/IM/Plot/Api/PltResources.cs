using System.Globalization;
using System.Resources;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   The texts of the plot API (messages, progress texts, names of the layers and blocks it makes), read
	///   from its embedded resources in the current UI culture.
	/// </summary>
	internal sealed class PltResources
	{
		private static readonly PltResources instance = new PltResources();

		private readonly ResourceManager resourceManager =
			new ResourceManager( "Autodesk.Map.IM.Plot.Api.PltResources", typeof( PltResources ).Assembly );

		private PltResources()
		{
		}

		public static PltResources Instance
		{
			get { return instance; }
		}

		/// <summary>
		///   The text of the key; a key the resources lack throws, so that a missing text is seen at once.
		/// </summary>
		public string GetString( string key )
		{
			string text = resourceManager.GetString( key, CultureInfo.CurrentUICulture );
			if( null == text )
			{
				throw new MissingManifestResourceException( "The plot API has no text '" + key + "'." );
			}
			return text;
		}
	}
}
