namespace Autodesk.Gis.Publish
{
	internal partial class MapExtent
	{
		/// <summary>
		/// Forgets the coordinate system and the bounds worked out so far.
		/// </summary>
		private void CleanUp()
		{
			mCsCode = null;
			mWkt = null;
			mMinX = mMinY = mMaxX = mMaxY = 0;
		}
	}
}
