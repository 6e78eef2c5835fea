/*
 * Collects a new field-code calculation into a fresh FieldCodeCalculationLayer bound to the layout
 * root; the caller reads it through the FieldCodeCalculationLayer property after the dialog
 * returns. Adding requires the validation mediator to pass and the field code to be absent from
 * the caller's FieldCodeManageLayer, then copies the search-mode radio buttons into the layer and
 * closes with DialogResult true. Cancel closes with DialogResult false and clears the layer, so
 * the property then returns null.
 */
using System;
using System.Windows;
using Autodesk.Map.IM.Modules.Survey.API.Data.FieldCode;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
	internal partial class AddFieldCodeCalculation : Window
	{
		private FieldCodeCalculationLayer fieldCodeCalculationLayer;

		/// <summary>
		/// Supplied by the opener and consulted only to reject field codes it already contains.
		/// </summary>
		private FieldCodeManageLayer fieldCodeManageLayer;

		public AddFieldCodeCalculation(FieldCodeManageLayer fieldCodeManageLayer)
		{
			this.InitializeComponent();
			Icon = SurveyApplication.SurveyIcon;

			this.fieldCodeManageLayer = fieldCodeManageLayer;
			fieldCodeCalculationLayer = new FieldCodeCalculationLayer();

			FieldCodeTextBox.Focus();

			LayoutRoot.DataContext = fieldCodeCalculationLayer;
		}

		internal FieldCodeCalculationLayer FieldCodeCalculationLayer
		{
			get
			{
				return fieldCodeCalculationLayer;
			}
		}

		private void OnAddClicked(object sender, RoutedEventArgs e)
		{
			try
			{
				if (NewFieldCodeCalculationMediator.ValidateObservedControls())
				{
					if (fieldCodeManageLayer.ContainsFieldCode(FieldCodeTextBox.Text))
					{
						// Duplicate code: warn, then focus and select the text so the user can
						// type a replacement; the dialog stays open and DialogResult stays unset.
						MessageBox.Show(string.Format(Properties.Resources.CalculationFieldCodeAlreadyExist, FieldCodeTextBox.Text), Properties.Resources.CalculationFieldCodeAlreadyExistTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
						FieldCodeTextBox.Focus();
						FieldCodeTextBox.SelectAll();
					}
					else
					{
						fieldCodeCalculationLayer.IdenticalPointSearchIdentifier = RadioButtonIdenticalIdentifier.IsChecked.Value;
						fieldCodeCalculationLayer.IdenticalPointSearchPosition = RadioButtonIdenticalPosition.IsChecked.Value;

						fieldCodeCalculationLayer.ExistingPointSearchIdentifier = RadioButtonExistingIdentifier.IsChecked.Value;
						fieldCodeCalculationLayer.ExistingPointSearchPosition = RadioButtonExistingPosition.IsChecked.Value;
						
						// DialogResult true tells the ShowDialog caller that
						// FieldCodeCalculationLayer holds a complete entry, including the search
						// options set just above.
						DialogResult = true;
						Close();
					}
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
				fieldCodeCalculationLayer = null;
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
				WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyFieldCodeCalculation);
			}
			catch (Exception e)
			{
				ExceptionHandlingManager.ShowExceptionDialog(e);
			}
		}
	}
}
