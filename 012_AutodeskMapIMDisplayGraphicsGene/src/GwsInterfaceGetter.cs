namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    using System;

    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.Map.IM.GwsInterface;

    using JetBrains.Annotations;

    /// <summary>
    /// Get the <see cref="GwsInterface"/> from a drawing, and dispose it afterwards.
    /// </summary>
    public class GwsInterfaceGetter : IDisposable
    {
        /// <summary>
        /// The GWS class interface GUID string.
        /// </summary>
        private static string gwsClassGuid = string.Empty;

        /// <summary>
        /// Stores the value indicating if <see cref="GwsInterface"/> must be disposed
        /// in <see cref="Dispose"/> at all.
        /// </summary>
        private readonly bool dispose;

        /// <summary>
        /// Stores the <see cref="GwsInterface"/>.
        /// </summary>
        private readonly GwsInterface gwsInterface;

        /// <summary>
        /// Initializes static members of the <see cref="GwsInterfaceGetter"/> class. 
        /// Initializes the static <see cref="gwsClassGuid"/>.
        /// </summary>
        static GwsInterfaceGetter()
        {
            // The key is looked up once per process and shared by every getter for user-data
            // lookups.
            var gwsUtils = GwsUtils.Instance;
            gwsClassGuid = gwsUtils.GetGwsClassGuid(typeof(GwsInterface));
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="GwsInterfaceGetter"/> class.
        /// </summary>
        /// <param name="acadDocument">An AutoCAD document.</param>
        public GwsInterfaceGetter([NotNull]Document acadDocument)
        {
            if (acadDocument == null)
            {
                throw new System.ArgumentNullException("acadDocument");                
            }

            System.Collections.Hashtable userData = acadDocument.UserData;

            // An entry that is present but not a GwsInterface yields null, so a new interface is
            // created.
            if (userData.ContainsKey(gwsClassGuid))
            {
                this.gwsInterface = userData[gwsClassGuid] as GwsInterface;
            }

            if (this.gwsInterface == null)
            {
                // Only an interface created here is owned and disposed; a cached one belongs to
                // the drawing.
                this.dispose = true;
                this.gwsInterface = new GwsInterface(acadDocument.Database);
            }
        }

        /// <summary>
        /// Gets the GWS interface.
        /// </summary>
        public GwsInterface GwsInterface
        {
            get { return this.gwsInterface; }
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or 
        /// resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // If we got it from the document, no need to dispose it.
            // It will be disposed with the document.
            if (this.dispose)
            {
                // Calling Dispose twice on an owned interface disposes it twice, since the flag is
                // never reset.
                this.gwsInterface.Dispose();
            }
        }

        #endregion
    }
}
