using System;

namespace Autodesk.Map.IM.GwsInterface
{
	public class GwsUtils
	{
		private static GwsUtils instance;

		/// <summary>
		/// The static constructor creates the single instance once, before first use.
		/// </summary>
		static GwsUtils()
		{
			instance = new GwsUtils();
		}

    /// <summary>
    /// Constructor
    /// </summary>
		private GwsUtils()
		{
		}

		public static GwsUtils Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Extract the class guid associated with specified type.
		/// </summary>
    /// <param name="gwsType">The GwsXXXX class to extract the guid for.</param>
    /// <returns>A string representation of the guid associated to the specified class. Null is
    /// returned if the specified class does not have an associated guid.</returns>
		public string GetGwsClassGuid(System.Type gwsType)
		{
      if (null == gwsType)
        throw new System.ArgumentNullException("gwsType");

      // Inherited attributes are ignored; only the first matching attribute on the type itself is
      // used.
      object[] attributes = gwsType.GetCustomAttributes( typeof(GwsGuidClassAttribute), false );
			if ((attributes != null) && (attributes.Length != 0))
			{
				// Return the class guid.
				GwsGuidClassAttribute attribute = attributes[ 0 ] as GwsGuidClassAttribute;
				return (attribute == null) ? null : attribute.ClassGuid;
			}

			return null;
		}

		/// <summary>
		/// Marks the active drawing as changed, so that it is saved with the changes made to its
		/// databases.
		/// </summary>
		public void MakeCurrentDrawingDirty()
		{
			Autodesk.AutoCAD.ApplicationServices.Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (document != null)
			{
				document.Database.Dbmod |= 1;
			}
		}
	}
}
