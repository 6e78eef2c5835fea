/*
 * A lookless control whose visuals come from the default style keyed to its type.
 * CopyButtonVisibility is a plain property defaulting to Collapsed and raises no change
 * notification, so bindings will not see later changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomControls
{
    public class ManageToolBar : Control
    {
        static ManageToolBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ManageToolBar), new FrameworkPropertyMetadata(typeof(ManageToolBar)));
        }

        private Visibility copyButtonVisibility = Visibility.Collapsed;
        public Visibility CopyButtonVisibility
        {
           get
           {
               return copyButtonVisibility;
           }
           set
           {
               copyButtonVisibility = value;
           }
        }
    } 
}
