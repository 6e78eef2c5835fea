/*
 * Event arguments carrying a file name fixed at construction, plus the Cancel flag from
 * CancelEventArgs.
 */
using System.ComponentModel;

namespace Autodesk.Gis.Publish
{
    public class DataFileCopyEventArgs : CancelEventArgs
	{
		private string mFileName;

		public string FileName
		{
			get
			{
                return this.mFileName;
			}
		}

        public DataFileCopyEventArgs(string fileName)
		{
            this.mFileName = fileName;
		}
	}
}
