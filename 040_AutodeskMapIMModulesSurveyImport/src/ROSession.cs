using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Proper = Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// This class represents the data part of the RO40 Import File in it.
    /// </summary>
    class ROSession
    {
        /// <summary>
        /// Station line of the data.
        /// </summary>
        private ROStationLine stationLine;

        /// <summary>
        /// RO40 File.
        /// </summary>
        private ROFile file;

        /// <summary>
        /// Measurements which are except station line in the data.
        /// </summary>
        private Queue<ROLine> measures = new Queue<ROLine>();

        /// <summary>
        /// This constructor takes in a ROFile and initializes this class.
        /// </summary>
        ///<param name="file"><see cref="Autodesk.Map.IM.Modules.Survey.Import.RO.ROFile"/>RO40 file.</param>
        internal ROSession(ROFile file)
        {
            this.file = file;
        }

        /// <summary>
        /// This property gets the station line in the data.
        /// </summary>
        internal ROStationLine StationLine
        {
            get
            {
                return stationLine;
            }
        }

        /// <summary>
        /// This method gets and sets all the needed values from the line of control char.
        /// </summary>
        internal void FetchControlValues()
        {
            // A session without a station line has no control values to fetch.
            if (stationLine != null)
            {
                stationLine.FetchControlValues(file.ControlCharsTable);
            }
        }

        /// <summary>
        /// 此方法将行加入当前数据的末尾。如果它是站点行，
        /// 另外检查当前数据中是否已有站点行。
        /// </summary>
        /// <param name="roLine">
        /// ROLine given to current data.
        /// </param>
        internal void Add(ROLine roLine)
        {
            if (roLine.IsStationLine)
            {
                // A session holds at most one station line; a second one is a format error.
                if (stationLine != null)
                {
                    throw new Exceptions.ROFormatException(Proper.Resources.ExceptionROFormatStationLineIsAlreadyInCurrentSession0, roLine.LineNumber);
                }

                // The station line is also queued below, so it is parsed and inserted in file
                // order together with the measurements.
                stationLine = roLine as ROStationLine;
            }

            measures.Enqueue(roLine);
        }

        /// <summary>
        /// 此方法依次解析当前数据中的每一行，并插入解析成功的行。
        /// </summary>
        internal void Import()
        {
            // A line whose Parse returns false is skipped without a message here; Insert
            // exceptions propagate and stop the rest of the session.
            foreach (ROLine roLine in measures)
            {
                if (roLine.Parse())
                {
                    roLine.Insert();
                }
            }
        }
    }
}
