using System;

namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.GSICPlan1
{
    /// <summary>
    /// The first project code block: when, by whom and with which instrument the file was measured.
    /// </summary>
    public class CPlan1ProjectInfo1
    {
        private readonly GSILine codeBlockLine;

        public CPlan1ProjectInfo1(GSILine codeBlockLine)
        {
            this.codeBlockLine = codeBlockLine;
        }

        public DateTime DateTime { get; set; }

        public string Operator { get; set; }

        public string Instrument { get; set; }
    }
}
