namespace Autodesk.Gis.Publish
{
    /// <summary>
    /// Carries the view that handlers fill in. All three values start at 0 until a handler sets
    /// them.
    /// </summary>
    public class InitialViewQueryingEventArgs : HandlableEventArgs
    {
        private double mCenterX;
        private double mCenterY;
        private double mScale;

        /// <summary> Initializes a new instance of the InitialViewQueryingEventArgs class. </summary>
        public InitialViewQueryingEventArgs()
        {
        }

        /// <summary> Gets or sets center x. </summary>
        public double CenterX
        {
            get { return mCenterX; }
            set { mCenterX = value; }
        }

        /// <summary> Gets or sets center y. </summary>
        public double CenterY
        {
            get { return mCenterY; }
            set { mCenterY = value; }
        }

        /// <summary> Gets or sets the scale. </summary>
        public double Scale
        {
            get { return mScale; }
            set { mScale = value; }
        }
    }
}
