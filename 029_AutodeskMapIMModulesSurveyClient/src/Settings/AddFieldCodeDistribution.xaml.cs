/*
 * Gathers a new field-code distribution into a FieldCodeDistributionLayer created in the
 * constructor and bound to the layout root. Add checks only the validation mediator before closing
 * with DialogResult true. Cancel returns false and nulls the layer, so the
 * FieldCodeDistributionLayer property yields null afterwards.
 */
using System;
using System.Windows;
using Autodesk.Map.IM.Modules.Survey.API.Data.FieldCode;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
	internal partial class AddFieldCodeDistribution : Window
	{
		private FieldCodeDistributionLayer fieldCodeDistributionLayer;

		public AddFieldCodeDistribution()
		{
			this.InitializeComponent();
			Icon = SurveyApplication.SurveyIcon;

			fieldCodeDistributionLayer = new FieldCodeDistributionLayer();

			FieldCodeTextBox.Focus();

			LayoutRoot.DataContext = fieldCodeDistributionLayer;
		}

		internal FieldCodeDistributionLayer FieldCodeDistributionLayer
		{
			get
			{
				return fieldCodeDistributionLayer;
			}
		}

		private void OnAddClicked(object sender, RoutedEventArgs e)
		{
			try
			{
				// If validation fails the window stays open and DialogResult remains unset.
				if (NewFieldCodeDistributionMediator.ValidateObservedControls())
				{
					DialogResult = true;
					Close();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandlingManager.ShowExceptionDialog(ex);
			}
		}

		private void OnCancelClicked(object sender, RoutedEventArgs e)
		{
			try
			{
				DialogResult = false;
				// Cleared after DialogResult is set, so a caller reading the property after cancel
				// gets null rather than a partly filled layer.
				fieldCodeDistributionLayer = null;
				Close();
			}
			catch (Exception ex)
			{
				ExceptionHandlingManager.ShowExceptionDialog(ex);
			}
		}

		private void OnHelpClicked(object sender, RoutedEventArgs args)
		{
			try
			{
				WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyFieldCodeDistribution);
			}
			catch (Exception e)
			{
				ExceptionHandlingManager.ShowExceptionDialog(e);
			}
		}
	}
}
