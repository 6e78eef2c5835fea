namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    /// <summary>
    /// Holds the positions of one session's unknowns in the global unknown vector; -1 means no
    /// position has been assigned.
    /// </summary>
    class MetaSession
    {
        private long _sessionID;
        private int _orientationUnknownPosition;
        private int _translationsNumber;
        private bool _isEastingComputed;
        private int _eastingPosition;
        private bool _isNorthingComputed;
        private int _northingPosition;
        private int _rotationsNumber;
        private int _firstRotationPosition;
        private int _secondRotationPosition;
        private int _scaleFactorsNumber;
        private int _firstScalePosition;
        private int _secondScalePosition;
        // for altimetry module
        private int _altimetryRotationsNumber;
        private bool _isEastingRotation;
        private bool _isNorthingRotation;
        private int _eastingRotationPosition;
        private int _northingRotationPosition;
        private int _altimetryTranslationsNumber;
        private int _heightTranslationPosition;

        // in these variables we'll store the localCG and the "barycenter" of GPS session
        // only for the computation of these coordinate
        internal double eastingLocalCG;
        internal double northingLocalCG;
        internal double heightLocalCG;
        internal double eastingGlobalCG;
        internal double northingGlobalCG;
        internal double heightGlobalCG;

        // check if there are common parameters with the previous session
        internal bool hasCommonParametersWithPreviousSession;

        // check the number of observation in altimetry for given session 
        // "real Observation" that the count is not additionning the comp param (like barycenter, etc...)
        internal int CountAltimetryObservation;

        /// <summary>
        /// Constructor for MetaSession in plani
        /// </summary>
        /// <param name="sessionID">the sessionID of the session</param>
        /// <param name="translationsNumber">the number of the translation in this session</param>
        /// <param name="isEastingComputed">check if the easting will be computed for this session (check if the sessionParameter UseEasting is activated)</param>
        /// <param name="isNorthingComputed">check if the northing will be computed for this session (check if the sessionParameter UseNorthing is activated)</param>
        /// <param name="rotationsNumber">the number of rotation in this session</param>
        /// <param name="scaleNumber">the number of scale factors in this session</param>
        internal MetaSession(long sessionID, int translationsNumber, bool isEastingComputed, bool isNorthingComputed, int rotationsNumber, int scaleNumber)
        {
            _sessionID = sessionID;
            _translationsNumber = translationsNumber;
            _isEastingComputed = isEastingComputed;
            _isNorthingComputed = isNorthingComputed;
            _rotationsNumber = rotationsNumber;
            _scaleFactorsNumber = scaleNumber;

            // initialize the value of all the position to -1
            _eastingPosition = -1;
            _northingPosition = -1;
            _firstRotationPosition = -1;
            _secondRotationPosition = -1;
            _firstScalePosition = -1;
            _secondScalePosition = -1;
            _eastingRotationPosition = -1;
            _northingRotationPosition = -1;
            _heightTranslationPosition = -1;
            // Altimetric counts start at zero and both rotation flags at false; they are set later
            // through their setters.
            _altimetryRotationsNumber = 0;
            _altimetryTranslationsNumber = 0;
            _isEastingRotation = false;
            _isNorthingRotation = false;

            _orientationUnknownPosition = -1;
        }

        /// <summary>
        /// Constructor used in the GPS process
        /// </summary>
        /// <param name="sessionID">the sessionID of the session</param>
        internal MetaSession(long sessionID)
        {
            // Used for GPS sessions: no planimetric translations, rotations or scales, and every
            // position starts unassigned.
            _sessionID = sessionID;
            _translationsNumber = 0;
            _isEastingComputed = false;
            _isNorthingComputed = false;
            _rotationsNumber = 0;
            _scaleFactorsNumber = 0;

            // initialize the value of all the position to -1
            _eastingPosition = -1;
            _northingPosition = -1;
            _firstRotationPosition = -1;
            _secondRotationPosition = -1;
            _firstScalePosition = -1;
            _secondScalePosition = -1;
            _eastingRotationPosition = -1;
            _northingRotationPosition = -1;
            _heightTranslationPosition = -1;
            _altimetryRotationsNumber = 0;
            _altimetryTranslationsNumber = 0;
            _isEastingRotation = false;
            _isNorthingRotation = false;

            _orientationUnknownPosition = -1;
        }

        #region Accesses

        /// <summary>
        /// the session ID
        /// </summary>
        internal long ID
        {
            get
            {
                return _sessionID;
            }
        }

        /// <summary>
        /// the position of the Orientation related to this session inside the unknown vector of the global system
        /// </summary>
        internal int OrientationUnknownPosition
        {
            set
            {
                _orientationUnknownPosition = value;
            }
            get
            {
                return _orientationUnknownPosition;
            }
        }

        /// <summary>
        /// the number of translation related to the session,
        /// it's directly related to the number of point (not GPS) having the usedCompensationParameters set to true
        /// </summary>
        internal int NumberOfTranslations
        {
            get
            {
                return _translationsNumber;
            }
        }

        /// <summary>
        /// check if the position of the easting are defined in the unknown vector of the global system
        /// </summary>
        internal bool IsEasting
        {
            get
            {
                return _isEastingComputed;
            }
        }

        /// <summary>
        /// the position of the first easting translation in the unknown vector of the global system
        /// </summary>
        internal int NumberOfEastingPosition
        {
            // Index of the first easting translation; the others for this session follow it.
            set
            {
                _eastingPosition = value;
            }
            get
            {
                return _eastingPosition;
            }
        }

        /// <summary>
        /// check if the position of the northing are defined in the unknown vector of the global system
        /// </summary>
        internal bool IsNorthing
        {
            get
            {
                return _isNorthingComputed;
            }
        }

        /// <summary>
        /// the position of the first northing translation in the unknown vector of the global system
        /// </summary>
        internal int NumberOfNorthingPosition
        {
            set
            {
                _northingPosition = value;
            }
            get
            {
                return _northingPosition;
            }
        }

        /// <summary>
        /// the number of rotation in zenit and in azimut in this session
        /// </summary>
        internal int NumberOfRotations
        {
            get
            {
                return _rotationsNumber;
            }
        }

        /// <summary>
        /// the position of the first rotation (rotation in zenit) in the unknown vector of the global system
        /// </summary>
        internal int NumberOfRotation1Position
        {
            // Stays -1 when the session has no rotation unknowns.
            set
            {
                _firstRotationPosition = value;
            }
            get
            {
                return _firstRotationPosition;
            }
        }

        /// <summary>
        /// the position of the second rotation (rotation in azimut) in the unknown vector of the global system
        /// </summary>
        internal int NumberOfRotation2Position
        {
            set
            {
                _secondRotationPosition = value;
            }
            get
            {
                return _secondRotationPosition;
            }
        }

        /// <summary>
        /// the number of scales in X and Y axis in this session
        /// </summary>
        internal int NumberOfScales
        {
            get
            {
                return _scaleFactorsNumber;
            }
        }

        /// <summary>
        /// the position of the first scale factor (scale factor in X axis) in the unknown vector of the global system
        /// </summary>
        internal int NumberOfScaleEastPosition
        {
            set
            {
                _firstScalePosition = value;
            }
            get
            {
                return _firstScalePosition;
            }
        }

        /// <summary>
        /// the position of the second scale factors (scale factor in Y axis) in the unknown vector of the global system
        /// </summary>
        internal int NumberOfScaleNorthPosition
        {
            set
            {
                _secondScalePosition = value;
            }
            get
            {
                return _secondScalePosition;
            }
        }

        #region Altimetry variable
        /// <summary>
        /// the number of Rotations for the altimetry module
        /// </summary>
        internal int NumberOfRotationsAltimetry
        {
            get
            {
                return _altimetryRotationsNumber;
            }
            set
            {
                _altimetryRotationsNumber = value;
            }
        }

        /// <summary>
        /// TRUE if the orientation in X axis should be computed, FALSE otherwise
        /// </summary>
        internal bool IsEastingRot
        {
            get
            {
                return _isEastingRotation;
            }
            set
            {
                _isEastingRotation = value;
            }
        }
        /// <summary>
        /// TRUE if the orientation in Y axis should be computed, FALSE otherwise
        /// </summary>
        internal bool IsNorthingRot
        {
            get
            {
                return _isNorthingRotation;
            }
            set
            {
                _isNorthingRotation = value;
            }
        }

        /// <summary>
        /// the position of the first Rotation (number of the position) in the X axis for the altimetry module
        /// </summary>
        internal int EastRotationPositionAltimetry
        {
            set
            {
                _eastingRotationPosition = value;
            }
            get
            {
                return _eastingRotationPosition;
            }
        }

        /// <summary>
        /// the position of the first Rotation (number of the position) in the Y axis for the altimetry module
        /// </summary>
        internal int NorthRotationPositionAltimetry
        {
            set
            {
                _northingRotationPosition = value;
            }
            get
            {
                return _northingRotationPosition;
            }
        }

        /// <summary>
        /// the number of translations for the altimetry module
        /// </summary>
        internal int NumberOfTranslationsAltimetry
        {
            get
            {
                return _altimetryTranslationsNumber;
            }
            set
            {
                _altimetryTranslationsNumber = value;
            }

        }

        /// <summary>
        /// the position of the height position of the PX
        /// </summary>
        internal int HeightTranslationPositionAltimetry
        {
            get
            {
                return _heightTranslationPosition;
            }
            set
            {
                _heightTranslationPosition = value;
            }

        }
        #endregion
        #endregion
    }
}
