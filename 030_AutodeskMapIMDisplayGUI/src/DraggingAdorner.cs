/*
 * Draws a half-transparent preview of dragged data over an adorned element. Each instance adds
 * itself to the given adorner layer when constructed and stays there until Detach removes it.
 * SetPosition stores an offset and asks the layer to update. GetDesiredTransform then appends that
 * offset as a translation, so the preview moves without a new layout. The only visual child is a
 * ContentPresenter that holds the data and its template; the count constructor passes a formatted
 * string with no template.
 */
namespace Autodesk.Map.IM.Display.GUI
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    using GUIResources = Autodesk.Map.IM.Display.GUI.Properties.Resources;

    /// <summary>
    /// The half-transparent preview of dragged items, drawn over the item they were dragged from and
    /// moved by the pointer's offset from where the drag started.
    /// </summary>
    public class DraggingAdorner : Adorner
    {
        /// <summary>
        /// The adorner's only visual child, drawn at opacity 0.7.
        /// </summary>
        private readonly ContentPresenter contentPresenter;
        private readonly AdornerLayer adornerLayer;
        /// <summary>
        /// Offsets from SetPosition, applied in GetDesiredTransform; both start at 0, so a new
        /// preview sits on the adorned element's origin.
        /// </summary>
        private double left;
        private double top;

        /// <summary>A preview of one item, shown with its data template.</summary>
        public DraggingAdorner(object data, DataTemplate dataTemplate, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            this.adornerLayer = adornerLayer;
            this.contentPresenter = new ContentPresenter { Content = data, ContentTemplate = dataTemplate, Opacity = 0.7 };
            // Hit testing is off, so mouse and drag events go through the preview to the elements
            // beneath the pointer.
            this.IsHitTestVisible = false;
            // The adorner is visible as soon as it is constructed; the caller must call Detach to
            // remove it.
            this.adornerLayer.Add(this);
        }

        /// <summary>One preview that stands for many items and tells their count.</summary>
        public DraggingAdorner(int count, UIElement adornedElement, AdornerLayer adornerLayer)
            : this(string.Format(GUIResources.DraggingMultipleItemString, " ", count), null, adornedElement, adornerLayer)
        {
        }

        public void SetPosition(double offsetX, double offsetY)
        {
            this.left = offsetX;
            this.top = offsetY;
            // Updating the layer for the adorned element makes the new offset take effect.
            this.adornerLayer.Update(this.AdornedElement);
        }

        public void Detach()
        {
            this.adornerLayer.Remove(this);
        }

        /// <summary>
        /// Exactly one child; GetVisualChild ignores the index and always returns the presenter.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.contentPresenter;
        }

        /// <summary>
        /// The adorner takes the size its content asks for, such as the width of the count text.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            this.contentPresenter.Measure(constraint);
            return this.contentPresenter.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            this.contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // The translation is added after the base transform, so SetPosition(12, -5) moves the
            // preview 12 units right and 5 units up from where the base transform puts it.
            result.Children.Add(new TranslateTransform(this.left, this.top));
            return result;
        }
    }
}
