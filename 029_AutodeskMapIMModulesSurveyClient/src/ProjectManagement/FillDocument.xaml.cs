using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.ProjectManagement
{
    using Exception = System.Exception;
    /// <summary>
    /// Let the user fill a SurveyDocumentCalculations or SurveyDocumentDistributions with Document objects
    /// </summary>
    internal partial class FillDocument
    {
        private SurveyDocumentCalculations docCalculations;
        private SurveyDocumentDistributions docDistributions;
        private Dictionary<string, ObservableValue<Document>> placeholderToDocument = new Dictionary<string, ObservableValue<Document>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FillDocument"/> class.
        /// </summary>
        /// <param name="docCalculations">The current document calculations.</param>
        /// <param name="docDistributions">The current document distributions.</param>
        public FillDocument(SurveyDocumentCalculations docCalculations, SurveyDocumentDistributions docDistributions)
        {
            // Both collections are required and are checked before InitializeComponent, so a null
            // argument builds no window.
            if (docCalculations == null)
            {
                throw new ArgumentException("docCalculations");
            }
            if (docDistributions == null)
            {
                throw new ArgumentException("docDistributions");
            }

            this.docCalculations  = docCalculations;
            this.docDistributions = docDistributions;

            // Must run before InitMatrix, which sets ItemsSource on placeholderDocumentMatrix, and
            // that list is created here.
            InitializeComponent();
            Icon = SurveyApplication.SurveyIcon;

            InitMatrix();
        }

        private void InitMatrix()
        {
            Documents docs = WeakSingleton<SurveyApplication>.Instance.Document.Application.Documents;
            // One extra slot for the blank entry at position 0, ahead of the open documents.
            ArrayList suirableDocs = new ArrayList(docs.Count + 1);
            suirableDocs.Add(string.Empty);
            foreach(Document doc in docs)
            {
                suirableDocs.Add(doc);
            }

            string placeholder;
            foreach(SurveyDocumentCalculation docCalculation in docCalculations)
            {
                placeholder = docCalculation.DocumentPlaceholder;
                // A null DocumentPlaceholder throws here, since Dictionary keys cannot be null.
                if (!placeholderToDocument.ContainsKey(placeholder))
                {
                    // A placeholder used several times gets one row, whether it appears in
                    // calculations, distributions or both, and one choice fills all of them. Each
                    // row gets its own copy of the list, but the Document objects in it are
                    // shared.
                    placeholderToDocument.Add(placeholder, new ObservableValue<Document>(null, suirableDocs.Clone() as IEnumerable));
                }
            }

            foreach (SurveyDocumentDistribution docDistribution in docDistributions)
            {
                placeholder = docDistribution.DocumentPlaceholder;
                if (!placeholderToDocument.ContainsKey(placeholder))
                {
                    placeholderToDocument.Add(placeholder, new ObservableValue<Document>(null, suirableDocs.Clone() as IEnumerable));
                }
            }

            // The list shows KeyValuePair items, which the XAML binds as Key, Value.Values and
            // Value.ObservedValue.
            placeholderDocumentMatrix.ItemsSource = placeholderToDocument;
        }

        /// <summary>
        /// Handles the Click event of the fill button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnFill(object sender, RoutedEventArgs args)
        {
            try
            {
                Document doc;
                foreach (SurveyDocumentCalculation docCalculation in docCalculations)
                {
                    // A placeholder added to the collections after the dialog opened has no row.
                    // The lookup then throws, names already written stay, and the dialog remains
                    // open showing the error.
                    doc = placeholderToDocument[docCalculation.DocumentPlaceholder].ObservedValue;
                    // Null means no document was chosen, so the existing DocumentName is kept.
                    if (doc != null)
                    {
                        docCalculation.DocumentName = doc.Name;
                    }
                }
                foreach (SurveyDocumentDistribution docDistribution in docDistributions)
                {
                    doc = placeholderToDocument[docDistribution.DocumentPlaceholder].ObservedValue;
                    if (doc != null)
                    {
                        docDistribution.DocumentName = doc.Name;
                    }
                }
                Close();
            }
            catch (Exception e)
            {
                ExceptionHandlingManager.ShowExceptionDialog(e);
            }
        }

        /// <summary>
        /// Handles the Click event of the cancel button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnCancel(object sender, RoutedEventArgs args)
        {
            try
            {
                Close();
            }
            catch (Exception e)
            {
                ExceptionHandlingManager.ShowExceptionDialog(e);
            }
        }

        /// <summary>
        /// Shows help when the help command is executed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyFillDocuments);
        }
    }
}
