/*
 * Sets the generator's DrawToRemoveExistingLayers flag to the requested value for the lifetime of
 * this object, and undoes that change on Dispose.
 */
using System;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    class TemporarilyDrawToRemoveExistingLayersObject : IDisposable
    {
        private readonly bool restore;
        private readonly IGraphicsGenerator graphicsGenerator;

        public TemporarilyDrawToRemoveExistingLayersObject(IGraphicsGenerator graphicsGenerator, bool removeExistingLayers)
        {
            if (graphicsGenerator == null)
            {
                throw new ArgumentNullException("graphicsGenerator");
            }

            this.graphicsGenerator = graphicsGenerator;

            // restore is set only when the value really changes. Dispose then inverts the flag,
            // which brings back the earlier value as long as nothing else toggled it in between.
            if (this.graphicsGenerator.DrawToRemoveExistingLayers != removeExistingLayers)
            {
                this.graphicsGenerator.DrawToRemoveExistingLayers = removeExistingLayers;
                this.restore = true;
            }
        }

        public void Dispose()
        {
            if (this.restore)
            {
                this.graphicsGenerator.DrawToRemoveExistingLayers = !this.graphicsGenerator.DrawToRemoveExistingLayers;
            }
        }
    }
}
