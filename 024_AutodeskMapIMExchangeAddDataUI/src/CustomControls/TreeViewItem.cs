/*
 * Custom tree item that gives each node an icon, margins and header hover state, shades its
 * background on selection, and records one selected item across all instances in a static field.
 * Mouse presses go through SetSelected, which deselects the previously recorded item, while the
 * Selected and Unselected handlers repaint the background. On load the item finds the template
 * part named gridBg and binds its hover state into two read-only properties, the second one
 * combined with the data context's IsCheckVisible and IsCheckEnabled values. When a child
 * container is prepared for a property mapping that has neither a source nor a target expression,
 * the parent scrolls the enclosing viewer so that one more row shows below itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;

using Autodesk.Map.IM.Exchange.AddData.UI.Converters;

using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Schema;
using OSGeo.FDO.Common;
using Autodesk.Map.IM.Exchange.AddData.FdoIntegration;
using OSGeo.FDO.Geometry;
using Autodesk.Map.IM.Exchange.AddData.Framework;
using Autodesk.Map.IM.Exchange.AddData.Framework.ExpressionEval;
using Autodesk.Map.IM.Exchange.AddData.UI.Framework.Expression;
using Autodesk.Map.IM.Exchange.AddData.Framework.Expression;

namespace Autodesk.Map.IM.Exchange.AddData.UI.CustomControls
{
    public class TreeViewItem : System.Windows.Controls.TreeViewItem
    {
        /// <summary>
        /// Represents the identifier for the <see cref="TreeViewItem.Icon"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(TreeViewItem), new UIPropertyMetadata(null));

        /// <summary>
        /// Represents the identifier for the <see cref="TreeViewItem.IconWidth"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty = DependencyProperty.Register("IconWidth", typeof(double), typeof(TreeViewItem), new UIPropertyMetadata((double)16));

        /// <summary>
        /// Represents the identifier for the <see cref="TreeViewItem.IconHeight"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register("IconHeight", typeof(double), typeof(TreeViewItem), new UIPropertyMetadata((double)16));

        /// <summary>
        /// Represents the identifier for the <see cref="TreeViewItem.ItemMargin"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemMarginProperty = DependencyProperty.Register("ItemMargin", typeof(Thickness), typeof(TreeViewItem), new UIPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Represents the identifier for the <see cref="TreeViewItem.ContentMargin"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentMarginProperty = DependencyProperty.Register("ContentMargin", typeof(Thickness), typeof(TreeViewItem), new UIPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Represents the identifier for the <see cref="TreeViewItem.IsMouseDirectlyOverHeader"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsMouseDirectlyOverHeaderProperty = DependencyProperty.Register("IsMouseDirectlyOverHeader", typeof(bool), typeof(TreeViewItem), new UIPropertyMetadata(false));
        /// <summary>
        /// Has no public setter; InitBindings feeds it from a multi-binding over header hover,
        /// IsCheckVisible and IsCheckEnabled.
        /// </summary>
        public static readonly DependencyProperty IsMouseDirectlyOverOrCheckedProperty = DependencyProperty.Register("IsMouseDirectlyOverOrChecked", typeof(bool), typeof(TreeViewItem), new UIPropertyMetadata(false));

        #region Constants

        /// <summary>
        /// Represents the default height for a <see cref="TreeViewItem"/>.
        /// </summary>
        internal const double DefaultHeight = 21;

        #endregion //Constants

        #region Members
        /// <summary>
        /// Shared by every instance in the process, not per tree, so selecting an item in one tree
        /// deselects the recorded item in another.
        /// </summary>
        internal static TreeViewItem SelectedItem = null;

        private Grid _headerGrid = null;

        /// <summary>
        /// Light grey marks the selected item and white the unselected one; both are applied by the
        /// Selected and Unselected handlers.
        /// </summary>
        SolidColorBrush _selectedBrush = new SolidColorBrush(Color.FromRgb(240, 240, 240));
        SolidColorBrush _unselectedBrush = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        #endregion

        #region Constructors

        public TreeViewItem()
            : base()
        {
            // Load and unload handlers are attached here as well as in TreeViewItem_Loaded; the
            // remove-then-add there keeps the subscriptions from doubling.
            Loaded += this.TreeViewItem_Loaded;
            Unloaded += this.TreeViewItem_Unloaded;

            Selected += new RoutedEventHandler(TreeViewItem_Selected);
            Unselected += new RoutedEventHandler(TreeViewItem_Unselected);
        }

        #endregion //Constructors

        #region Base Class Overrides

        /// <summary>
        /// Returns this subclass so that nested levels of the tree get the same icon, selection and
        /// binding behaviour.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            TreeViewItem item = new TreeViewItem();           
            return item;
        }

        /// <summary>
        /// Overridden. Prepares the specified element to display the specified item.
        /// </summary>
        /// <param name="element"><see cref="DependencyObject"/> which is used to display the specified item.</param>
        /// <param name="item">Specified item to display.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            TreeViewItem tvItem = element as TreeViewItem;

            if (null == tvItem) return;

            FeaturePropertyMapping propertyMapping = item as FeaturePropertyMapping;

            // Only a mapping whose source and target expressions are both null triggers scrolling;
            // any other item just gets the base preparation.
            if (propertyMapping != null && (FdoExpression) propertyMapping.Source == null && (FdoExpression) propertyMapping.Target == null)
            {
                ScrollViewer scrollViewer = TreeView.GetScrollViewer(tvItem);

                if (null != scrollViewer)
                {
                    // The method runs on the parent item, so pt is the parent's top edge inside
                    // the scroll viewer, not the top edge of the child being prepared.
                    Point pt = this.TransformToVisual(scrollViewer).Transform(new Point(0, 0));

                    // This is the offset that brings the parent's bottom edge plus one extra row
                    // to the bottom of the viewport. The row height is the selected item's Height,
                    // or 21 when there is no selected item or its Height is NaN. Example: top 300,
                    // parent height 42, viewport 200, current offset 50, row 21 gives 300 + 42 -
                    // 200 + 50 + 21 = 213.
                    double newVerticalOffset = pt.Y + this.ActualHeight - scrollViewer.ViewportHeight + scrollViewer.VerticalOffset + (SelectedItem != null && !double.IsNaN(SelectedItem.Height) ? SelectedItem.Height : DefaultHeight);

                    // An offset past the scrollable range is replaced by scrolling to the bottom.
                    // In the example, a ScrollableHeight of 180 makes the viewer scroll to the
                    // bottom instead of to 213.
                    if (newVerticalOffset > scrollViewer.ScrollableHeight)
                    {
                        scrollViewer.ScrollToBottom();
                    }
                    else
                    {
                        scrollViewer.ScrollToVerticalOffset(newVerticalOffset);
                    }
                }
            }
        }
        #endregion //Base Class Overrides

        #region Public Methods

        /// <summary>
        /// Removing each handler before adding it keeps exactly one subscription whether the
        /// constructor or an earlier load already attached it. A RoutedEventHandler built from the
        /// same method on the same instance counts as equal, so the removal works.
        /// </summary>
        private void TreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= this.TreeViewItem_Unloaded;
            Unloaded += this.TreeViewItem_Unloaded;

            Selected -= new RoutedEventHandler(TreeViewItem_Selected);
            Selected += new RoutedEventHandler(TreeViewItem_Selected);
            Unselected -= new RoutedEventHandler(TreeViewItem_Unselected);
            Unselected += new RoutedEventHandler(TreeViewItem_Unselected);

            // Bindings are rebuilt on every load, because the template part and DataContext may
            // differ from the previous load.
            InitBindings();
        }

        /// <summary>
        /// The unload and selection handlers are detached on unload and reattached on Loaded, so
        /// an item reloaded later (for example after virtualization or a re-parent) re-runs
        /// InitBindings and repaints its background on selection.
        /// </summary>
        private void TreeViewItem_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= this.TreeViewItem_Unloaded;

            Selected -= new RoutedEventHandler(TreeViewItem_Selected);
            Unselected -= new RoutedEventHandler(TreeViewItem_Unselected);
            
        }

        /// <summary>
        /// Gets or sets the image located to the left of the panel.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public ImageSource Icon
        {
            get
            {
                return (ImageSource)(base.GetValue(IconProperty));
            }
            set
            {
                base.SetValue(IconProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the Icon control. This action is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(16.0)]
        [System.ComponentModel.Bindable(true)]
        public double IconWidth
        {
            get
            {
                return (double)base.GetValue(IconWidthProperty);
            }
            set
            {
                base.SetValue(IconWidthProperty, value);
            }
        }


        /// <summary>
        /// Gets or sets the height of the Icon control. This action is a dependency property.
        /// </summary>
        [System.ComponentModel.DefaultValue(16.0)]
        [System.ComponentModel.Bindable(true)]
        public double IconHeight
        {
            get
            {
                return (double)base.GetValue(IconHeightProperty);
            }
            set
            {
                base.SetValue(IconHeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the margin surrounding the <see cref="TreeViewItem"/>
        /// </summary>
        public Thickness ItemMargin
        {
            get
            {
                return (Thickness)base.GetValue(ItemMarginProperty);
            }
            set
            {
                base.SetValue(ItemMarginProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the margin surrounding the Content within the Text
        /// </summary>
        public Thickness ContentMargin
        {
            get
            {
                return (Thickness)base.GetValue(ContentMarginProperty);
            }
            set
            {
                base.SetValue(ContentMarginProperty, value);
            }
        }

        /// <summary>
        /// If mouse directly over the header.
        /// </summary>
        public bool IsMouseDirectlyOverHeader
        {
            // Kept current only through the binding set in InitBindings; it stays false when the
            // template has no gridBg part.
            get { return (bool)base.GetValue(IsMouseDirectlyOverHeaderProperty); }
        }

        public bool IsMouseDirectlyOverOrChecked
        {
            get { return (bool)base.GetValue(IsMouseDirectlyOverOrCheckedProperty); }
        }

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// The preview handlers run before the base class handles the press; after base runs,
        /// SetSelected makes this item the process-wide selection for left and right clicks.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            SetSelected();
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);
            SetSelected();
        }

        void TreeViewItem_Unselected(object sender, RoutedEventArgs e)
        {            
            Background = _unselectedBrush;
        }

        void TreeViewItem_Selected(object sender, RoutedEventArgs e)
        {
            Background = _selectedBrush;
        }
          

        /// <summary>
        /// When a different item is recorded, that item is deselected first, which raises its
        /// Unselected handler and turns it white. This item is then selected, so at most one
        /// instance stays selected through this path.
        /// </summary>
        private void SetSelected()
        {
            if (!object.ReferenceEquals(SelectedItem, this))
            {
                if (null != SelectedItem)
                {
                    SelectedItem.IsSelected = false; ;
                }

                IsSelected = true;
            }

            SelectedItem = this;
        }

        private void InitBindings()
        {
            // FindName needs the template to be applied, which is true by the Loaded event. A
            // template without a part named gridBg leaves both hover properties unbound.
            _headerGrid = this.Template.FindName("gridBg", this) as Grid;

            if (null != _headerGrid)
            {
                Binding bindingIsCheckVisible = new Binding("IsCheckVisible");

                // The source is the DataContext captured at this moment; a later DataContext
                // change is not followed until the next load rebuilds the bindings.
                bindingIsCheckVisible.Source = DataContext;
                bindingIsCheckVisible.Mode = BindingMode.OneWay;

                Binding binding = new Binding("IsMouseOver");

                binding.Source = _headerGrid; 
                binding.Mode = BindingMode.OneWay;
                SetBinding(TreeViewItem.IsMouseDirectlyOverHeaderProperty, binding);

                Binding bindingCheckEnabled = new Binding("IsCheckEnabled");
                bindingCheckEnabled.Source = DataContext;
                bindingCheckEnabled.Mode = BindingMode.OneWay;

                // The same hover binding feeds both IsMouseDirectlyOverHeader and the
                // multi-binding. EnhancedMultiBooleanConverter combines the three values in
                // binding order: hover, check visible, check enabled, under the "OR AND"
                // parameter.
                MultiBinding multiBinding = new MultiBinding();

                multiBinding.Bindings.Add(binding);
                multiBinding.Bindings.Add(bindingIsCheckVisible);
                multiBinding.Bindings.Add(bindingCheckEnabled);
                multiBinding.Mode = BindingMode.OneWay;
                multiBinding.Converter = new EnhancedMultiBooleanConverter();
                multiBinding.ConverterParameter = "OR AND";
                SetBinding(IsMouseDirectlyOverOrCheckedProperty, multiBinding);
            }
        }

        #endregion //Private Methods
    }
}
