/*
 * Carries data attached to an import: calculation project, instrument, operator, field date and
 * remark, each exposed as a read-write property over a private field.
 */
using System;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
    public class ImportMetadata
    {
        /// <summary>
        /// Constant.NullLong marks an ID that has not been set, here and for the operator.
        /// </summary>
        private long calcProjectID = Constant.NullLong;

        public long CalculationProjectID
        {
            get { return calcProjectID; }
            set { calcProjectID = value; }
        }

        /// <summary>
        /// Stays null until assigned; remarks behaves the same.
        /// </summary>
        SurveyInstrument instrument;

        public Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyInstrument Instrument
        {
            get { return instrument; }
            set { instrument = value; }
        }
        private long operatorID = Constant.NullLong;
       
        public long OperatorID
        {
            get { return operatorID; }
            set { operatorID = value; }
        }

        /// <summary>
        /// DateTime.MinValue marks a field date that has not been set.
        /// </summary>
        private DateTime fieldDate = DateTime.MinValue;

        public DateTime FieldDate
        {
            get { return fieldDate; }
            set { fieldDate = value; }
        }

        private string remarks;

        public string Remark
        {
            get { return remarks; }
            set { remarks = value; }
        } 
    }
}
