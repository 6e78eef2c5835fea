// Stand-in for the CAD host's overrule of how an entity draws: by default it draws the entity into the draw context.
namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract class DrawableOverrule : Overrule
    {
        /// <summary>Draws the view independent part; true when nothing view dependent is left to draw.</summary>
        public virtual bool WorldDraw(Drawable drawable, WorldDraw wd)
        {
            wd.Drawn.Add(drawable);
            return true;
        }

        /// <summary>Draws the part of the drawable that depends on the viewport.</summary>
        public virtual void ViewportDraw(Drawable drawable, ViewportDraw vd)
        {
            vd.Drawn.Add(drawable);
        }
    }
}
