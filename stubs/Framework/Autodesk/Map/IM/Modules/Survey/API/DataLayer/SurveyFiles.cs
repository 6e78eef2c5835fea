// Stand-in for the survey module's imported files of one calculation project: the files its sessions were imported from.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFiles : SurveyDataObjectList<SurveyFile>
    {
        public SurveyFiles(TBConnection connection, long projectFid)
            : base(connection)
        {
            this.projectFid = projectFid;
            Load(f => SurveyDataObject.Select<SurveySession>(connection, s => s.ProjectFID == projectFid && s.FileFID == f.FID).Count > 0);
        }

        private readonly long projectFid;
    }
}
