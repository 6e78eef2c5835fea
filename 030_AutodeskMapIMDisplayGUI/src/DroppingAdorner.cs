namespace Autodesk.Map.IM.Display.GUI
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// The line that marks where dropped layers go: along the top of the item under the pointer, or
    /// along its bottom (DrawOnTop false).
    /// </summary>
    public class DroppingAdorner : Adorner
    {
        private readonly AdornerLayer adornerLayer;
        private readonly Pen pen = new Pen(SystemColors.HighlightBrush, 2);

        public DroppingAdorner(UIElement adornedElement, AdornerLayer adornerLayer, bool drawOnTop)
            : base(adornedElement)
        {
            this.adornerLayer = adornerLayer;
            this.DrawOnTop = drawOnTop;
            this.IsHitTestVisible = false;
            this.adornerLayer.Add(this);
        }

        public bool DrawOnTop { get; set; }

        public void Detach()
        {
            this.adornerLayer.Remove(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Size size = this.AdornedElement.RenderSize;
            double y = this.DrawOnTop ? 0 : size.Height;
            drawingContext.DrawLine(this.pen, new Point(0, y), new Point(size.Width, y));
        }
    }
}
