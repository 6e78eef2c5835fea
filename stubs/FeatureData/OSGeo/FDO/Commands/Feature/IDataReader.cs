// Stand-in for the feature data objects API's IDataReader: steps through rows of property values.
using System;
using OSGeo.FDO.Schema;

namespace OSGeo.FDO.Commands.Feature
{
    public interface IDataReader
    {
        bool ReadNext();

        void Close();

        bool IsNull(string name);

        DataType GetDataType(string name);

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
