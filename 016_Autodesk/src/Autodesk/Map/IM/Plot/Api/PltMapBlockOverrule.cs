/*
 * Limits where registered block references are drawn: a reference that callers register for a
 * document can be hidden in model space and shown only in chosen viewports, while every other
 * drawable takes the default drawing path. Callers register or clear references through the
 * internal static methods, which fill three static maps keyed by document. The draw callbacks read
 * the same maps through IsPlotMapBlock, and all access to the maps goes through one shared lock
 * object. For a registered reference, IsApplicable lets the overrule engage, WorldDraw returns
 * false so that ViewportDraw runs, and ViewportDraw decides for each viewport whether to pass
 * drawing on.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AcAp = Autodesk.AutoCAD.ApplicationServices;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using AcRx = Autodesk.AutoCAD.Runtime;
using MdIm = Autodesk.Map.IM;
using MdImCol = Autodesk.Map.IM.Collections;

namespace Autodesk.Map.IM.Plot.Api
{
    // Operates like an AcGi::DrawableOverrule but without static type checking for the overruled type
    // so it can be applied to AcDBMText, AcDBBlockRef, etc...
    public partial class PltMapBlockOverrule : AcGi.DrawableOverrule
    {
        // Singleton instance
        private static PltMapBlockOverrule singletonInstance = new PltMapBlockOverrule();
        /// <summary>
        /// The only instance, since the constructor is private; all the state it consults is static
        /// and shared across documents.
        /// </summary>
        public static PltMapBlockOverrule Instance
        {
            get { return singletonInstance; }
        }

        /// <summary>
        /// Guards knownRefs, vportVisibility and modelSpaceVisible; the setters and the draw-time
        /// lookups all take it, so a drawing callback reads the maps only while no setter is
        /// changing them.
        /// </summary>
        private static object lockObject = new object();

        // Documents -> (BlockReference ObjectIds)
        private static MdImCol.Generic.MultiHashMap<
            AcAp.Document,
            AcDb.ObjectId,
            MdImCol.Generic.HashSet<AcDb.ObjectId>>
                knownRefs = new MdImCol.Generic.MultiHashMap<
                    AcAp.Document,
                    AcDb.ObjectId,
                    MdImCol.Generic.HashSet<AcDb.ObjectId>>(
                        MdImCol.Generic.ContainerManipulators.HashSetManipulator<AcDb.ObjectId>.Instance);

        // Documents -> (BlockReference ObjectId -> Visible Viewports)
        private static MdImCol.Generic.HashMap<
            AcAp.Document,
            MdImCol.Generic.MultiHashMap<
                AcDb.ObjectId,
                AcDb.ObjectId,
                MdImCol.Generic.HashSet<AcDb.ObjectId>>>
                    vportVisibility = new MdImCol.Generic.HashMap<
                        AcAp.Document,
                        MdImCol.Generic.MultiHashMap<
                            AcDb.ObjectId,
                            AcDb.ObjectId,
                            MdImCol.Generic.HashSet<AcDb.ObjectId>>>();

        // Documents -> BlockReference ObjectIds
        private static MdImCol.Generic.MultiHashMap<
            AcAp.Document,
            AcDb.ObjectId,
            MdImCol.Generic.HashSet<AcDb.ObjectId>>
                modelSpaceVisible = new MdImCol.Generic.MultiHashMap<
                    AcAp.Document,
                    AcDb.ObjectId,
                    MdImCol.Generic.HashSet<AcDb.ObjectId>>(
                        MdImCol.Generic.ContainerManipulators.HashSetManipulator<AcDb.ObjectId>.Instance);

        #region AcGi.DrawableOverrule

        // WorldDraw and ViewportDraw must be considered together!
        public override void ViewportDraw(AcGi.Drawable drawable, AcGi.ViewportDraw viewportDraw)
        {
            // Lookups use the active document, so a reference is matched only against the settings
            // registered for that document; the same ObjectId registered for another document has
            // no effect here.
            AcAp.Document targetDocument
                = AcAp.Core.Application.DocumentManager.MdiActiveDocument;

            AcDb.ObjectId viewportId = viewportDraw.ViewportObjectId;

            AcDb.BlockReference blockReference = drawable as AcDb.BlockReference;
            if (null == blockReference)
            {
                // NOTE: Only deal with block references, nothing else relevant
                base.ViewportDraw(drawable, viewportDraw);
                return;
            }

            bool visibleInModelSpace = false;
            ICollection<AcDb.ObjectId> visibleArea = null;
            // For a registered reference this fills visibleInModelSpace and visibleArea;
            // visibleArea stays null when no viewport list was stored, which means visible in
            // every viewport.
            if (!IsPlotMapBlock(targetDocument,
                                blockReference,
                                ref visibleInModelSpace,
                                ref visibleArea))
            {
                // NOTE: Apparently not a plot map block reference
                base.ViewportDraw(drawable, viewportDraw);
                return;
            }

            // A null viewport ID is handled as the model-space case, where only the model-space
            // flag counts and the viewport list is ignored.
            if (viewportId.IsNull)
            {
                if (visibleInModelSpace)
                {
                    base.ViewportDraw(drawable, viewportDraw);
                }
                // Returning without calling the base suppresses the reference in model space.
                return;
            }

            // Only pass up the chain if visible in this viewport
            if (null == visibleArea || visibleArea.Contains(viewportId))
            {
                // Example: a reference stored with viewports {A, B} draws here in A or B but not
                // in C; a reference registered only through HideInModelSpace has no list and draws
                // in every viewport.
                base.ViewportDraw(drawable, viewportDraw);
            }
        }

        public override bool WorldDraw(AcGi.Drawable drawable, AcGi.WorldDraw worldDraw)
        {
            AcDb.BlockReference blockReference = drawable as AcDb.BlockReference;
            if (null == blockReference)
            {
                // NOTE: Only deal with block references, nothing else relevant
                return base.WorldDraw(drawable, worldDraw);
            }

            AcAp.Document targetDocument
                = AcAp.Core.Application.DocumentManager.MdiActiveDocument;

            // Uses the cheaper check without visibility details; for a registered reference,
            // returning false instead of calling the base hands all drawing over to ViewportDraw,
            // where the per-viewport decision is made.
            if (!IsPlotMapBlock(targetDocument, blockReference))
            {
                // NOTE: Apparently not a plot map block reference
                return base.WorldDraw(drawable, worldDraw);
            }

            // NOTE: Give AutoCad's original overrule chain visibility control
            return false;
        }

        // NOTE: Called repeatedley - avoid heavyweigt operations here!
        public override bool IsApplicable(AcRx.RXObject overruledSubject)
        {
            // Subjects that are not block references are rejected before the lock is taken, so
            // only block references pay for the map lookup.
            AcDb.BlockReference r = overruledSubject as AcDb.BlockReference;
            if (null == r)
            {
                return false;
            }

            return
                IsPlotMapBlock(
                    AcAp.Core.Application.DocumentManager.MdiActiveDocument,
                    r
                    );
        }

        #endregion

        #region AcAdUIPlotMapBlock

        /// <summary>
        /// Registers the reference for the document and replaces its whole visibility state: the
        /// previous viewport list is dropped before the new one is stored, and the model-space flag
        /// is set or cleared. The bool is marshalled as a single byte for native callers.
        /// </summary>
        internal static void SetVisiblity(
            AcAp.Document targetDoc,
            AcDb.ObjectId blockRefId,
            [MarshalAs(UnmanagedType.U1)] bool visibleInModelSpace,
            ICollection<AcDb.ObjectId> visibleViewports)
        {
            if (null == targetDoc)
            {
                throw new System.ArgumentNullException("targetDoc");
            }

            if (null == visibleViewports)
            {
                throw new System.ArgumentNullException("visibleViewports");
            }

            if (blockRefId.IsNull)
            {
                throw new System.ArgumentException("Parameter must not be a NULL object ID", "blockRefId");
            }

            using(PltSyncLock syncLock = new PltSyncLock(lockObject))
            {
                knownRefs.PutValue(targetDoc, blockRefId);

                MdImCol.Generic.MultiHashMap<AcDb.ObjectId, AcDb.ObjectId, MdImCol.Generic.HashSet<AcDb.ObjectId>> vPortMap;
                // Creates the per-document viewport map on first use, so later calls for the same
                // document reuse it.
                if (vportVisibility.TryGetValue(targetDoc, out vPortMap))
                {
                    // Removing first makes the new list replace the old one rather than extend it.
                    vPortMap.Remove(blockRefId);
                }
                else
                {
                    vPortMap = new MdImCol.Generic.MultiHashMap<AcDb.ObjectId, AcDb.ObjectId, MdImCol.Generic.HashSet<AcDb.ObjectId>>(
                        MdImCol.Generic.ContainerManipulators.HashSetManipulator<AcDb.ObjectId>.Instance);
                    vportVisibility.Add(targetDoc, vPortMap);
                }

                // ViewportDraw later tests the viewport being drawn against the set stored here.
                vPortMap.PutValues(blockRefId, visibleViewports);

                if (visibleInModelSpace)
                {
                    modelSpaceVisible.PutValue(targetDoc, blockRefId);
                }
                else
                {
                    modelSpaceVisible.RemoveValue(targetDoc, blockRefId);
                }
            }
        }

        /// <summary>
        /// Registers the reference and clears only its model-space flag; any stored viewport list
        /// is kept, and with none the reference still draws in every viewport.
        /// </summary>
        internal static void HideInModelSpace(
            AcAp.Document targetDoc,
            AcDb.ObjectId blockRefId)
        {
            if (null == targetDoc)
            {
                throw new System.ArgumentNullException("targetDoc");
            }

            if (blockRefId.IsNull)
            {
                throw new System.ArgumentException("Parameter must not be a NULL object ID", "blockRefId");
            }

            using (PltSyncLock syncLock = new PltSyncLock(lockObject))
            {
                knownRefs.PutValue(targetDoc, blockRefId);

                modelSpaceVisible.RemoveValue(targetDoc, blockRefId);
            }
        }

        /// <summary>
        /// Forgets every reference of the document at once, so all of them draw normally again.
        /// </summary>
        internal static void ClearVisibilitySettings(AcAp.Document targetDoc)
        {
            if (null == targetDoc)
            {
                throw new System.ArgumentNullException("targetDoc");
            }

            using (PltSyncLock syncLock = new PltSyncLock(lockObject))
            {
                knownRefs.Remove(targetDoc);
                vportVisibility.Remove(targetDoc);
                modelSpaceVisible.Remove(targetDoc);
            }
        }

        /// <summary>
        /// Forgets the one reference of the document, so it draws normally again; the document's
        /// other references keep their settings.
        /// </summary>
        internal static void ClearVisibilitySettings(AcAp.Document targetDoc, AcDb.ObjectId blockRefId)
        {
            if (null == targetDoc)
            {
                throw new System.ArgumentNullException("targetDoc");
            }

            using (PltSyncLock syncLock = new PltSyncLock(lockObject))
            {
                knownRefs.RemoveValue(targetDoc, blockRefId);
                MdImCol.Generic.MultiHashMap<AcDb.ObjectId, AcDb.ObjectId, MdImCol.Generic.HashSet<AcDb.ObjectId>> vPortMap;
                if (vportVisibility.TryGetValue(targetDoc, out vPortMap))
                {
                    vPortMap.Remove(blockRefId);
                }
                modelSpaceVisible.RemoveValue(targetDoc, blockRefId);
            }
        }

        #endregion

        #region Utility

        /// <summary>
        /// Private so that Instance stays the only object.
        /// </summary>
        private PltMapBlockOverrule() {}

        /// <summary>
        /// Whether the block reference is a plot map block of the document; if so, whether it shows in
        /// model space and in which viewports (null: in any).
        /// </summary>
        private static bool IsPlotMapBlock(AcAp.Document targetDocument, AcDb.BlockReference blockReference,
            ref bool visibleInModelSpace, ref ICollection<AcDb.ObjectId> visibleArea)
        {
            // Takes the same lock as the setters so the three lookups see one consistent state.
            using (PltSyncLock syncLock = new PltSyncLock(lockObject))
            {
                AcDb.ObjectId refId = blockReference.ObjectId;
                // An unregistered reference returns false and leaves the ref arguments unchanged,
                // so callers must initialise them beforehand.
                if (!knownRefs.ContainsValue(targetDocument, refId))
                {
                    return false;
                }
                visibleInModelSpace = modelSpaceVisible.ContainsValue(targetDocument, refId);
                MdImCol.Generic.MultiHashMap<AcDb.ObjectId, AcDb.ObjectId, MdImCol.Generic.HashSet<AcDb.ObjectId>> vPortMap;
                // Null when the document has no viewport map or the map has no entry for this
                // reference.
                visibleArea = (vportVisibility.TryGetValue(targetDocument, out vPortMap) && vPortMap.ContainsKey(refId))
                    ? vPortMap[refId]
                    : null;
                return true;
            }
        }

        /// <summary>
        /// Membership test only, for IsApplicable and WorldDraw, which run often and need no
        /// visibility details.
        /// </summary>
        private static bool IsPlotMapBlock(AcAp.Document targetDocument, AcDb.BlockReference blockReference)
        {
            using (PltSyncLock syncLock = new PltSyncLock(lockObject))
            {
                AcDb.ObjectId refId = blockReference.ObjectId;
                return knownRefs.ContainsValue(targetDocument, refId);
            }
        }

        #endregion
    }
}
