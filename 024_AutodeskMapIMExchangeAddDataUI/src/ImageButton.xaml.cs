/*
 * A button whose content is an enabled or a disabled image, with the disabled state also drawn at
 * reduced opacity. The images can be given directly through Icon and DisabledIcon, or built on
 * first use from IconUri and DisabledIconUri. Both event handlers call UpdateButtonStatus, which
 * picks opacity and content from IsEnabled. The content is first set on load and then refreshed on
 * each change to IsEnabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    /// <summary>
    /// Interaction logic for ImageButton.xaml
    /// </summary>
    public partial class ImageButton : System.Windows.Controls.Button
    {
        #region DependencyProperty
        /// <summary>
        /// Icon and DisabledIcon hold ready-made Image elements. When one is left null, GetImage
        /// creates it from the matching Uri and stores it back here.
        /// </summary>
        public static readonly DependencyProperty DisabledIconProperty = 
            DependencyProperty.Register("DisabledIcon", 
                                        typeof(System.Windows.Controls.Image), 
                                        typeof(ImageButton),
                                        new UIPropertyMetadata(null));

        public System.Windows.Controls.Image DisabledIcon
        {
            get { return (System.Windows.Controls.Image)GetValue(DisabledIconProperty); }
            set { SetValue(DisabledIconProperty, value); }
        }

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon",
                                        typeof(System.Windows.Controls.Image),
                                        typeof(ImageButton),
                                        new UIPropertyMetadata(null));

        public System.Windows.Controls.Image Icon
        {
            get { return (System.Windows.Controls.Image)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Source locations for the images that are built on first use. Each must be set whenever
        /// its Image property is not, because a BitmapImage cannot be built from a null Uri.
        /// </summary>
        public static readonly DependencyProperty DisabledIconUriProperty =
            DependencyProperty.Register("DisabledIconUri",
                                        typeof(Uri),
                                        typeof(ImageButton),
                                        new UIPropertyMetadata(null));

        public Uri DisabledIconUri
        {
            get { return (Uri)GetValue(DisabledIconUriProperty); }
            set { SetValue(DisabledIconUriProperty, value); }
        }

        public static readonly DependencyProperty IconUriProperty =
            DependencyProperty.Register("IconUri",
                                        typeof(Uri),
                                        typeof(ImageButton),
                                        new UIPropertyMetadata(null));

        public Uri IconUri
        {
            get { return (Uri)GetValue(IconUriProperty); }
            set { SetValue(IconUriProperty, value); }
        }
        #endregion

        public ImageButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The button content is there a enable and disable image. When the 
        /// IsEnable property is changed, the content will change as well.
        /// </summary>
        private void Button_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var button = sender as ImageButton;
            // Changes that happen before the button has loaded are ignored, because the Loaded
            // handler sets the initial content from the current IsEnabled value.
            if (button == null || !button.IsLoaded)
            {
                return;
            }

            UpdateButtonStatus(button);
        }

        private void Button_Loaded(object sender, RoutedEventArgs e)
        {
            var button = sender as ImageButton;
            if (button == null)
            {
                return;
            }

            UpdateButtonStatus(button);
        }

        private void UpdateButtonStatus(System.Windows.Controls.Button button)
        {
             // An enabled button shows at full opacity and a disabled one at 0.7, in addition to
             // the image swap.
             if (button.IsEnabled)
            {
                button.Opacity = 1;
            }
            else
            {
                button.Opacity = 0.7;
            }

            button.Content = GetImage(button.IsEnabled);
        }

        /// <summary>
        /// Each state's Image is built at most once and then reused on every later toggle, because
        /// the created element is stored in its dependency property.
        /// </summary>
        private object GetImage(bool isEnabled)
        {
            if (isEnabled)
            {
                // A built image gets a fixed 16 by 16 size, while an Icon supplied from outside
                // keeps whatever size it was given.
                if (Icon == null)
                {
                    Icon = new System.Windows.Controls.Image();
                    Icon.Source = new BitmapImage(IconUri);
                    Icon.Width = 16;
                    Icon.Height = 16;
                }

                return Icon;
            }
            else
            {
                // The disabled state is built the same way on first use, from DisabledIconUri.
                if (DisabledIcon == null)
                {
                    DisabledIcon = new System.Windows.Controls.Image();
                    DisabledIcon.Source = new BitmapImage(DisabledIconUri);
                    DisabledIcon.Width = 16;
                    DisabledIcon.Height = 16;
                }

                return DisabledIcon;
            }
        }
    }
}
