using System;
using System.Diagnostics;
using Autodesk.AutoCAD.ApplicationServices.Core;

using Autodesk.Map.IM.GwsInterface;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Data.Provider.FDO.DwgBoundFeatureSourceCache //CNBR-251244
{
    /// <summary>
    /// Standard creation factory
    /// </summary>
    public static class UndoHistoryManagerFactory
    {
        public static IUndoHistoryManager CreateInstance()
        {
            return new UndoHistoryManager();
        }
    }

    /// <summary>
    /// Manages the recording/tearing down/discarding of undo history records.
    /// 
    /// The basic theory is to record only once per FSID in a given operation.  
    /// The rationale is that recording for undo is expensive, so we want to record once for an FS the first time it changes, and drop all other 
    /// recordings until the FS changes again.
    /// 
    /// For something like buffer with the clone options, this means no undo history recording on the SQL for the new FS.
    /// 
    /// For operations that change data and then rollback, this means queueing undo work until their is an operation that keeps the modified data.
    /// 
    /// *** This is an unspecified scenario, so you don't know the difference between scenario that keep the changes and ones that rollback.
    /// Rollback is defined in the scenario of executing a spatial query, with the intent of using the query in the sube of creating a new drawing
    /// objects.
    /// 
    /// *** Use UnRecordUndo(FeatureServiceEx.FsId(blCmd)) to remove an FS from the "already recorded" undo cache
    /// </summary>
    internal class UndoHistoryManager : IUndoHistoryManager
    {
        //Basically, don't record internal feature sources
        const string GlobalFsIdPrefix = @"Library://$topobase_global_fs_id$";
        private bool hasRecordedForUndoPreviously = false;

        #region IUndoHistoryManager Members
        /// <summary>
        /// Controller for the feature source undo history recording
        /// </summary>
        /// <param name="undoRecording">If the controller refuses recording, it will clear the history and exit undo mode.</param>
        public void Record(MgResourceIdentifier fsId, bool undoRecording)
        {
            if (fsId.ToString().StartsWith(GlobalFsIdPrefix) || GlobalFsIdPrefix.StartsWith(fsId.ToString())) //NOTE, the fs id may also be a beginning of the prefix, because we may not have a fully qualified fs id.
                return; //simply skip this recording, as it's an internal feature source

            if (undoRecording)
            {
                if (false == hasRecordedForUndoPreviously)
                {//Record this first modification for undo
                    hasRecordedForUndoPreviously = true;
                    return;
                }
                else
                {//queue this undo record
                    return;
                }
            }
            else
            {
                if (hasRecordedForUndoPreviously)
                {
                    Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
                    bool success = false;
                    if (null != doc)
                    {
                        using (Autodesk.Map.IM.GwsInterface.GwsInterface gws = new Autodesk.Map.IM.GwsInterface.GwsInterface(doc.Database))
                        {
                            GwsUndoController item = gws.UndoController;
                            try
                            {
                                item.ClearAllUndoInformation(false); //removeRollback param, true means rollback local file changes
                                success = true;
                            }
                            catch (GwsInterfaceException)
                            {   //010 "New Drawing" command executes a "Clear Undo"; however, the model has not been spun up yet, 
                                //so we won't have a valid connection
                                //NOTE: we'll probably fire this up anytime an fs is modified before the model has spun up (or the model can't be spun up)
                            }
                        }
                    }

                    if (false == success) //CNBR-218587
                    {
                        #if DEBUG                        
                        System.Console.WriteLine("AdtCore: Unable to clear undo information from the model on undo controller close.");
                        Trace.WriteLine("AdtCore: Unable to clear undo information from the model on undo controller close.");
                        #endif
                    }
                    hasRecordedForUndoPreviously = false;
                }
                else
                { //no changes were made at all, this operation may have tried to modify data (e.g. spatial query was committed), undo
                }
            }
        }
        #endregion
    }//end class UndoHistoryManager
}
