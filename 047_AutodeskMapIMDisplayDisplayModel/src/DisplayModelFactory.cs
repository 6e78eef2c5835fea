/*
 * Creates display models and display model maps from application settings and rejects null
 * settings with ArgumentNullException. The parameterless overloads are obsolete with the error
 * flag set, so calls to them do not compile. Their bodies would get the settings from the active
 * application's services and then call the settings overload.
 */
using System;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
	/// <summary>
	/// Display model factory.
	/// </summary>
    public static class DisplayModelFactory
    {
		/// <summary>
		/// Because of the error flag, callers cannot compile against this method. It throws
		/// NotSupportedException when there is no active application or no ISettings service.
		/// </summary>
		[Obsolete("Use one of the Create(ISettings) method instead.", true)]
		public static IDisplayModel Create()
		{
			Application application = Application.Active;
			if (ReferenceEquals(null, application))
				throw new NotSupportedException("No active application found in obsolete call.");
			
			ISettings settings = application.Services.GetService<ISettings>();
			if (ReferenceEquals(null, settings))
				throw new NotSupportedException("No ISettings service found in obsolete call.");

			return Create(settings);
		}

		/// <summary>
		/// Create an empty display model.
		/// </summary>
		/// <param name="settings">Application settings</param>
		public static IDisplayModel Create([NotNull] ISettings settings)
        {
			if (ReferenceEquals(null, settings))
				throw new ArgumentNullException("settings");

            var displayModel = new DisplayModel(settings);
            return displayModel;
        }
    }

    /// <summary>
    /// DisplayModelMap factory.
    /// </summary>
	public static class DisplayModelMapFactory
	{
		[Obsolete("Use the Create(ISettings) method instead.", true)]
		public static IDisplayModelMap Create()
		{
			Application application = Application.Active;
			if (ReferenceEquals(null, application))
				throw new NotSupportedException("No active application found in obsolete call.");

			ISettings settings = application.Services.GetService<ISettings>();
			if (ReferenceEquals(null, settings))
				throw new NotSupportedException("No ISettings service found in obsolete call.");

			return Create(settings);
		}

		/// <summary>
		/// Uses the same null check as the display model overload and returns a concrete
		/// DisplayModelMap through the interface.
		/// </summary>
		public static IDisplayModelMap Create([NotNull] ISettings settings)
		{
			if (ReferenceEquals(null, settings))
				throw new ArgumentNullException("settings");

			var displayModelMap = new DisplayModelMap(settings);
			return displayModelMap;
		}
	}
}
