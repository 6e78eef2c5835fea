using System;

namespace Autodesk.Gis.Publish
{
	/// <summary>
	/// Finds the overall extent of all spatial contexts in a map definition.
	/// </summary>
	internal partial class MapExtent : IDisposable
	{
		#region Class Members

		/// <summary>
		/// Coordinate system code of the extent
		/// </summary>
		private string mCsCode = null;

		/// <summary>
		/// Well known text extent code
		/// </summary>
		private string mWkt = null;

		// Intermediate results in calculating the overall extent of the map 
		private unsafe MgCoordinateSystem* mCs = null;
		/// <summary>
		/// Until the extent is worked out, each bound keeps its default of 0.
		/// </summary>
		private double mMinX;
		private double mMinY;
		private double mMaxX;
		private double mMaxY;

		#endregion

		#region Accessor Methods

		/// <summary>
		/// Returns the coordinate system code for the extent, or null until one is set.
		/// </summary>
		public string CSCode
		{
			get { return mCsCode; }
		}

		/// <summary>
		/// Returns the well known text for the extent
		/// </summary>
		public string WKT
		{
			get { return mWkt; }
		}

		/// <summary>
		/// Returns the minima X value for the extent
		/// </summary>
		public double MinX
		{
			get { return mMinX; }
		}

		/// <summary>
		/// Returns the minima Y value for the extent
		/// </summary>
		public double MinY
		{
			get { return mMinY; }
		}

		/// <summary>
		/// Returns the maxima X value for the extent
		/// </summary>
		public double MaxX
		{
			get { return mMaxX; }
		}

		/// <summary>
		/// Returns the maxima Y value for the extent
		/// </summary>
		public double MaxY
		{
			get { return mMaxY; }
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// CleanUp runs only when disposing is true, so a call with false releases nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				CleanUp();
			}
		}

		/// <summary>
		/// Dispose(true) runs before SuppressFinalize, so if CleanUp throws, the object stays on
		/// the finalization queue.
		/// </summary>
		public void Dispose()
		{
			//method called by user code or internal runtimes
			Dispose(true); //perform all cleanup
			GC.SuppressFinalize(this); //remove from finalization queue
		}

		#endregion
	}
}
