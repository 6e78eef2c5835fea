// Stand-in for the survey module's field code list: the field codes a project's measurements use, with how each is calculated and distributed.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCodeList : SurveyDataObject
    {
        private SurveyFieldCodeList(TBConnection connection) : base(connection)
        {
        }

        public SurveyFieldCodeList(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyFieldCodeList Create(TBConnection connection)
        {
            return new SurveyFieldCodeList(connection);
        }

        public string Name
        {
            get { return Get<string>("Name", null); }
            set { Set("Name", value); }
        }

        public string Description
        {
            get { return Get<string>("Description", null); }
            set { Set("Description", value); }
        }

        private SurveyFieldCodes fieldCodes;

        /// <summary>The field codes of the list, loaded on first use and then kept.</summary>
        public SurveyFieldCodes SurveyFieldCodes
        {
            get { return fieldCodes ?? (fieldCodes = new SurveyFieldCodes(Connection, this)); }
        }

        /// <summary>True when a stored project uses the list.</summary>
        public bool IsUsed
        {
            get { return Select<SurveyProject>(Connection, p => p.FieldCodeListFID == FID).Count > 0; }
        }

        /// <summary>The documents a project calculates the list's field codes in.</summary>
        public SurveyDocumentCalculations SurveyDocumentCalculationsObject(long projectFid)
        {
            return new SurveyDocumentCalculations(Connection, this, projectFid);
        }

        /// <summary>The documents a project distributes the list's field codes to.</summary>
        public SurveyDocumentDistributions SurveyDocumentDistributionsObject(long projectFid)
        {
            return new SurveyDocumentDistributions(Connection, this, projectFid);
        }

        private SurveyFieldCodeDistributions distributions;

        /// <summary>The distributions of the list, loaded on first use and then kept.</summary>
        public SurveyFieldCodeDistributions SurveyFieldCodeDistributions
        {
            get { return distributions ?? (distributions = new SurveyFieldCodeDistributions(Connection, this)); }
        }

        /// <summary>Stores the list with the changes of its loaded field codes and distributions.</summary>
        public override void Save()
        {
            base.Save();
            if (fieldCodes != null)
            {
                fieldCodes.Save();
            }

            if (distributions != null)
            {
                distributions.Save();
            }
        }

        /// <summary>Drops the unsaved values and the loaded field codes.</summary>
        public override void Reset()
        {
            base.Reset();
            fieldCodes = null;
            distributions = null;
        }

        public override string Error
        {
            get { return string.IsNullOrEmpty(Name) ? "The field code list has no name." : null; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
