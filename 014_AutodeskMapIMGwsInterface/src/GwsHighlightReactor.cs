using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using AutodeskCAD = Autodesk.AutoCAD.Internal;
using System.Collections;

namespace Autodesk.Map.IM.GwsInterface
{
    /// <summary>
    /// A reactor to handle highlight features during rollover
    /// </summary>
    internal partial class GwsHighlightReactor : IDisposable
    {
        private GwsInterface gwsInterface;   // The owning gws interface
        private Hashtable glowMap;           // Keeps track of entities we are highlighting
        private ObjectId rolloverObjectId;   // The objectId of the last rollover entity
        private int rolloverCacheId;         // The cacheId of the last rollover entity

        /// <summary>
        /// The maximum number of features to highlight.
        /// </summary>
        private const int MaxFeaturesToHighlightThreshold = 1000;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="gwsInterface">The owning gws interface</param>
		public GwsHighlightReactor(GwsInterface gwsInterface)
        {
            //Store the input gws interface
            this.gwsInterface = gwsInterface;
            
            //Attach to editor event
            Document doc = Application.DocumentManager.GetDocument(gwsInterface.Database);
            // GetDocument returns null when the database is not open in a document, and then no
            // selection events are received.
            if (null != doc)
            {
                doc.ImpliedSelectionChanged += new EventHandler(this.EditorEvent_ImpliedSelectionChanged);
            }

            //Initialize the glowmap
            this.glowMap = new Hashtable();

            //Initialize the rollover objectid and cache id
            this.rolloverObjectId = ObjectId.Null;
            this.rolloverCacheId = 0;
        }

        /// <summary>
        /// Detach the event handler
        /// </summary>
        private void DetachEventHandler()
        {
            Document doc = Application.DocumentManager.GetDocument(this.gwsInterface.Database);
            if(null != doc)
            {
                // A new delegate over the same target and method compares equal, so this removes
                // the handler added in the constructor. If the database has no document by now,
                // the handler stays attached.
                doc.ImpliedSelectionChanged -= new EventHandler(this.EditorEvent_ImpliedSelectionChanged);
            }
        }

        /// <summary>
        /// Gets the GwsInterface's database 
        /// </summary>
        public Database Database
        {
            get
            {
                return this.gwsInterface.Database;
            }
        }

        /// <summary>
        /// Clears highlight for all the features in glowMap
        /// </summary>
        protected void ClearHighlight()
        {
            var entityEnum = glowMap.Keys.GetEnumerator();

            try
            {
                while (entityEnum.MoveNext())
                {
                    // The glowMap keys must be ObjectIds, or this cast throws.
                    ObjectId entityId = (ObjectId)entityEnum.Current;
                    ClearHighlightBulk(entityId);
                }
            }
            finally
            {
                using (entityEnum as IDisposable) { }
            }

            // Cleared only after the loop, because changing a Hashtable while its keys are being
            // enumerated throws InvalidOperationException.
            glowMap.Clear();
        }

        /// <summary>
        /// Regenerate the database
        /// </summary>
        /// <param name="doc"></param>
        private void Regen(Document doc)
        {
            // The regen is skipped, not deferred, while a command is active.
            if (doc.Editor.IsQuiescent)
            {
                doc.Editor.Regen();
            }
        }

        /// <summary>
        /// Checks if number of features exceed threshold
        /// </summary>
        /// <param name="pSelSet"> AutoCAD selection set</param>
        /// <returns>
        /// The result of checking number of features that exceed threshold for highlighting.
        /// true - number of features exceed threshold;
        /// false - number of features not exceed threshold.
        /// </returns>
        private bool CheckIfNumberOfFeaturesExceedThreshold(SelectionSet pSelSet)
        {
            int numFeatures = 0;
            for (int i = 0; i < pSelSet.Count; i++)
            {
                SelectedSubObject[] subobjectIdArray = pSelSet[i].GetSubentities();
                if (subobjectIdArray != null)
                {
                    numFeatures += subobjectIdArray.Length;
                }
                else
                {
                    // No subentity array means the whole entity is selected, so it counts as one
                    // feature.
                    numFeatures++;
                }

                // Checked inside the loop so counting stops early. The test is strict: exactly
                // 1000 features returns false, while entities with 600 and 500 subentities return
                // true on the second.
                if (numFeatures > MaxFeaturesToHighlightThreshold)
                {
                    return true;
                }
            }
            return false;
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the object
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            // Only the disposing path detaches; Dispose(false) does nothing.
            if (isDisposing)
            {
                // Remove the event handler
                DetachEventHandler();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            //Take this object off the finalization queue and prevent finalization code for this object from executing 
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
