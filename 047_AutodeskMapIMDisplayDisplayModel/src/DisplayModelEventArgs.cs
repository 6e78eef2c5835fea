/*
 * Holds the resource id and the display model for a display model event, along with a Cancel flag
 * that event handlers can write.
 */
using System;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
	/// <summary>
	/// Event data for display model events.
	/// </summary>
	public class DisplayModelEventArgs : EventArgs
	{
		private string displayModelResourceId;
		private IDisplayModel displayModel;
		private bool cancel;

		/// <summary>
		/// Constructor.
		/// </summary>
		public DisplayModelEventArgs(string resourceId, IDisplayModel displayModel)
		{
			this.displayModelResourceId = resourceId;
			this.displayModel = displayModel;
			this.cancel = false;
		}

		public string DisplayModelResourceId
		{
			get { return this.displayModelResourceId; }
		}

		public IDisplayModel DisplayModel
		{
			get { return this.displayModel; }
		}

		/// <summary>
		/// Starts false in the constructor. Any code holding this instance can set or reset it, and
		/// its last written value is what is read back.
		/// </summary>
		public bool Cancel
		{
			get { return this.cancel; }
			set { this.cancel = value; }
		}
	}
}
