/*
 * Keeps one shared manager per graphics generator, which records the layer files dropped onto a
 * drawing's map. GetInstanceFor creates or returns that manager under a lock. AddListener and
 * RemoveListener count users and keep exactly one subscription to the helper's LayerFileDropped
 * event while the count is above zero. Each drop is filed under the active document by layer
 * definition id, and Dispose removes the subscription and clears the records.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Map.IM.GwsInterface;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Remembers, per drawing, the layer files that were dropped onto its map: the layer definition id and the file it
    /// came from. One manager per graphics generator; it listens while at least one map document does.
    /// </summary>
    internal class DroppedLayerFileManager : IDisposable
    {
        /// <summary>
        /// Shared across threads, which is why GetInstanceFor locks it; it holds one entry per
        /// generator.
        /// </summary>
        private static readonly Dictionary<IGraphicsGenerator, DroppedLayerFileManager> instances = new Dictionary<IGraphicsGenerator, DroppedLayerFileManager>();

        private readonly GwsDisplayModelHelper helper = new GwsDisplayModelHelper();
        /// <summary>
        /// Maps each document to its dropped files, keyed by layer definition id with the file name
        /// as value.
        /// </summary>
        private readonly Dictionary<Document, Dictionary<string, string>> droppedFiles = new Dictionary<Document, Dictionary<string, string>>();
        private int listeners;
        private bool disposed;

        private DroppedLayerFileManager()
        {
        }

        public static DroppedLayerFileManager GetInstanceFor(IGraphicsGenerator graphicsGenerator)
        {
            lock (instances)
            {
                DroppedLayerFileManager manager;
                if (!instances.TryGetValue(graphicsGenerator, out manager))
                {
                    instances.Add(graphicsGenerator, manager = new DroppedLayerFileManager());
                }
                return manager;
            }
        }

        /// <summary>The helper whose dropped layer files are recorded.</summary>
        public GwsDisplayModelHelper Helper => helper;

        public void AddListener()
        {
            CheckDisposed();
            // Post-increment: only the call that raises the count from zero subscribes, so
            // repeated calls add no more handlers.
            if (listeners++ == 0)
            {
                helper.LayerFileDropped += OnLayerFileDropped;
            }
        }

        public void RemoveListener()
        {
            CheckDisposed();
            // Extra calls at zero leave the count at zero; only the removal that brings it down to
            // zero unsubscribes.
            if (listeners > 0 && --listeners == 0)
            {
                helper.LayerFileDropped -= OnLayerFileDropped;
            }
        }

        /// <summary>The layer files dropped onto the drawing's map, by layer definition id.</summary>
        public IDictionary<string, string> DropedLayerFiles(Document document)
        {
            CheckDisposed();
            Dictionary<string, string> files;
            // An unknown document gets a new empty dictionary that is not stored, so adding to it
            // records nothing.
            return droppedFiles.TryGetValue(document, out files) ? files : new Dictionary<string, string>();
        }

        public void Dispose()
        {
            if (listeners > 0)
            {
                helper.LayerFileDropped -= OnLayerFileDropped;
            }
            listeners = 0;
            droppedFiles.Clear();
            // After this, AddListener, RemoveListener and DropedLayerFiles throw
            // ObjectDisposedException.
            disposed = true;
        }

        private void OnLayerFileDropped(object sender, GwsDisplayModelEventArgs e)
        {
            // A drop is filed under whichever document is active; with no active document it is
            // not recorded.
            Document document = AcadApplication.DocumentManager.MdiActiveDocument;
            if (document == null)
            {
                return;
            }
            Dictionary<string, string> files;
            if (!droppedFiles.TryGetValue(document, out files))
            {
                droppedFiles.Add(document, files = new Dictionary<string, string>());
            }
            // A second drop with the same id replaces the earlier file name.
            files[e.ResourceId] = e.FileName;
        }

        private void CheckDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("DroppedLayerFileManager");
            }
        }
    }
}
