/*
 * Rectangle bounds that are set once: the constructor stores the four values as given, without
 * ordering min against max, and the properties only read them.
 */
namespace Autodesk.Map.IM.GwsInterface
{
  internal class GwsExtents
  {
	  private double _minX;
	  private double _minY;
	  private double _maxX;
	  private double _maxY;

    public GwsExtents(double minX, double minY, double maxX, double maxY)
    {
      _minX = minX;
      _minY = minY;
      _maxX = maxX;
      _maxY = maxY;
    }

	  public double MinX
    {
      get
      {
        return _minX;
      }
    }

	  public double MinY
    {
      get
      {
        return _minY;
      }
    }

	  public double MaxX
    {
      get
      {
        return _maxX;
      }
    }

	  public double MaxY
    {
      get
      {
        return _maxY;
      }
    }
  }
}
