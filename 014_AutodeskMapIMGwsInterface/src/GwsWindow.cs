/*
 * Axis-aligned rectangle that orders its corners on construction, so MinX ≤ MaxX and MinY ≤ MaxY
 * whatever order the caller passes.
 */
#nullable disable
namespace Autodesk.Map.IM.GwsInterface;

public class GwsWindow
{
  private double _minX;
  private double _minY;
  private double _maxX;
  private double _maxY;

  public GwsWindow(double minX, double minY, double maxX, double maxY)
  {
    // For example, (10, 0, 2, 5) gives MinX 2, MaxX 10, MinY 0 and MaxY 5.
    if (minX < maxX)
    {
      this._minX = minX;
      this._maxX = maxX;
    }
    else
    {
      this._minX = maxX;
      this._maxX = minX;
    }
    if (minY < maxY)
    {
      this._minY = minY;
      this._maxY = maxY;
    }
    else
    {
      this._minY = maxY;
      this._maxY = minY;
    }
  }

  public double MinX => this._minX;

  public double MinY => this._minY;

  public double MaxX => this._maxX;

  public double MaxY => this._maxY;
}
