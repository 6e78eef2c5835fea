/*
 * Gives graphics generation one view of a target document, which is either a bare AutoCAD document
 * or a map document. TargetDocumentAcad has no display model map and returns null for it, and its
 * Activate does nothing but report success. TargetDocument forwards all three members to the
 * wrapped IMapDocument.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    internal interface ITargetDocument
    {
        bool Activate();
        Document AutoCadDocument { get; }

        IDisplayModelMap DisplayModelMap { get; }
    }

    internal class TargetDocumentAcad : ITargetDocument
    {
        private readonly Document document;

        public TargetDocumentAcad(Document document)
        {
            this.document = document;
        }

        public bool Activate()
        {
            return true;
        }

        public Document AutoCadDocument
        {
            get { return document; }
        }

        /// <summary>
        /// Callers must handle null here, since a plain AutoCAD document carries no display model
        /// map.
        /// </summary>
        public IDisplayModelMap DisplayModelMap
        {
            get { return null; }
        }
    }

    internal class TargetDocument : ITargetDocument
    {
        private readonly IMapDocument document;

        public TargetDocument(IMapDocument document)
        {
            this.document = document;
        }

        public bool Activate()
        {
            return document.Activate();
        }

        public Document AutoCadDocument
        {
            get { return document.AutoCadDocument; }
        }

        public IDisplayModelMap DisplayModelMap
        {
            get { return document.DisplayModelMap; }
        }
    }
}
