using Autodesk.Map.IM.Modules.Survey.ImportAPI;

namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.GSICPlan1
{
    /// <summary>
    /// The second project code block: project and change numbers and the weather of the survey.
    /// </summary>
    public class CPlan1ProjectInfo2
    {
        private readonly GSILine codeBlockLine;

        public CPlan1ProjectInfo2(GSILine codeBlockLine)
        {
            this.codeBlockLine = codeBlockLine;
            Temperature = Constant.NullDouble;
            Pressure = Constant.NullDouble;
        }

        public int ProjectNum { get; set; }

        public int ChangeNum { get; set; }

        public double Temperature { get; set; }

        public double Pressure { get; set; }
    }
}
