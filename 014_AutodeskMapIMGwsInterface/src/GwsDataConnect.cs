using System;
using Autodesk.Map.IM.Collections.Generic;
using SQLite = Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite;

namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// Manages geospatial web service data connections.
  /// </summary>
	public partial class GwsDataConnect
	{
    /// <summary>
    /// Performs an FDO connection.
    /// </summary>
	  ///<param name="connection">Connection object to a data source</param>
    public static void ConnectFeatureSource(Autodesk.Map.IM.Data.TBConnection connection, string featureSourceId)
    {
      // The featureSourceId argument selects the feature source to connect.
      ConnectFeatureSource(connection, featureSourceId, false);
    }

    /// <summary>
    /// Performs an FDO connection using <paramref name="connection"/>,
    /// if required creates a feature source to allow a connection.
    /// </summary>
	  ///<param name="connection">Connection object to a data source</param>
    public static void ConnectFeatureSource(Autodesk.Map.IM.Data.TBConnection connection, bool createFeatureSource)
    {
      ConnectFeatureSource(connection, null, createFeatureSource);
    }

    /// <summary>
    /// Performs an FDO connection.
    /// </summary>
	  ///<param name="connection">Connection object to a data source</param>
    public static void ConnectFeatureSource(Autodesk.Map.IM.Data.TBConnection connection)
    {
      ConnectFeatureSource(connection, null, false);
    }

    /// <summary>
    /// Constructor
    /// </summary>
		private GwsDataConnect()
		{
		}

    /// <summary>
    /// Formats the specified featureSourceId parameter. The
    /// specified parameter can be:
    ///    1. Empty - which indicates a temporary feature source should be used.
    ///    2. A tailored existing featureSourceId "ABCDEF.FeatureSource"
    ///    3. A fully qualified featureSourceId "Library://ABCDEF.FeatureSource"
    /// </summary>
    /// <param name="featureSourceId">The featureSourceId parameter to format.</param>
    /// <returns>The formatted featureSourceId string.</returns>
    private static string FormatFeatureSourceId(string featureSourceId)
    {
      // An empty or null id maps to null, meaning a temporary feature source.
      if ((featureSourceId == null) || (featureSourceId == String.Empty))
      {
        featureSourceId = null;
      }
      else
      {
        featureSourceId = featureSourceId.Replace("Library://", "").Replace(".FeatureSource", "");
      }

      return featureSourceId;
    }

    /// <summary>
    /// Creates a feature source from the SQLite connection parameters.
    /// </summary>
    /// <param name="pFSM">The feature source manager currently in use.</param>
    /// <param name="connection">Connection object to a data source.</param>
    private static unsafe void CreateFeatureSource ( AcMapFeatureSourceManager* pFSM, Autodesk.Map.IM.Data.TBConnection connection )
    {
      SQLite sqliteConnectionIdentifier;
      // Only SQLite connections create a feature source; any other identifier type does nothing.
      sqliteConnectionIdentifier = connection.Identifier as SQLite;
      if (!Object.ReferenceEquals(null, sqliteConnectionIdentifier))
      {
        HashMap<string, string> featureSourceParams;
        string tempName;
        featureSourceParams = new HashMap<string, string>();
        featureSourceParams.Add("File", sqliteConnectionIdentifier.FileName);
        featureSourceParams.Add("UseFdoMetadata", "true");
        // The document name is turned into a unique, file-name-safe name before creation.
        tempName = GwsDataConnectHelper.GenerateUniqueName(connection.DocumentName);
        // Connects only if creation returned a result; a null result leaves the feature source
        // unconnected without an error.
        if (GwsDataConnectHelper.Create (tempName, "OSGeo.SQLite", true) != null)
        {
          GwsDataConnectHelper.Connect(tempName, featureSourceParams);
        }
      }
    }
	}

}
