// Stand-in for the feature data objects API's IReader: steps through rows and reads their property values by name.
using System;
using OSGeo.FDO.Schema;

namespace OSGeo.FDO.Commands.Feature
{
    public interface IReader : IDisposable
    {
        bool ReadNext();

        void Close();

        bool IsNull(string name);

        byte[] GetLOB(string name);

        bool GetBoolean(string name);

        byte GetByte(string name);

        DateTime GetDateTime(string name);

        double GetDouble(string name);

        short GetInt16(string name);

        int GetInt32(string name);

        long GetInt64(string name);

        float GetSingle(string name);

        string GetString(string name);
    }
}
