/*
 * Carries the layer definition id and property collection of one digitize request from
 * ICEDigitize.DigitizeWorker to DigitizeDataRequested subscribers, who may replace the layer id or
 * seed the properties before acquisition.
 */
using System;

using OSGeo.MapGuide;


namespace Autodesk.Map.IM.MapConnector.ICEDigitizeService;

/// <summary>
/// DigitizeDataRequestedEventArgs - stores data related to a digitize operation.
/// </summary>
public class DigitizeDataRequestedEventArgs : EventArgs
{
    private MgResourceIdentifier? m_layerDefinitionID;
    private MgPropertyCollection m_initialProperties;

    public DigitizeDataRequestedEventArgs()
    {
        // Starts non-null so subscribers can add to it directly.
        m_initialProperties = new MgPropertyCollection();
    }

    public MgResourceIdentifier? LayerDefResourceID
    {
        get
        {
            return m_layerDefinitionID;
        }
        set
        {
            m_layerDefinitionID = value;
        }
    }

    public MgPropertyCollection Properties
    {
        get
        {
            return m_initialProperties;
        }
        set
        {
            m_initialProperties = value;
        }
    }
}
