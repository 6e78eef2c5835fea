/*
 * Registers a GraphicsGenerator as the application's IGraphicsGenerator service when it loads, but
 * only in the Desktop product and only if no such service exists yet. On unload it deregisters the
 * service only if the registered one is still the one it created.
 */
using System;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    public class GraphicGeneratorPlugIn : ApplicationPlugIn
    {
        #region Private Fields

        /// <summary>
        /// Set only when this plug-in's own registration succeeds; while it is null, OnUnload does
        /// nothing.
        /// </summary>
        private IGraphicsGenerator generator;

        #endregion

        #region Public Methods

        public override void OnLoad(object sender, EventArgs e)
        {
            if (Config.Product.Desktop == Config.ProductInfo.CurrentlyRunning)
            {
                IGraphicsGenerator generator = base.Application.Services.GetService<IGraphicsGenerator>();
                if (ReferenceEquals(null, generator))
                {
                    generator = new GraphicsGenerator(base.Application);
                    // If registration does not succeed, the new generator is disposed and not
                    // kept.
                    if (base.Application.Services.RegisterService(generator, true, false) == ServiceRegistry.RegisterStatus.Success)
                        this.generator = generator;
                    else
                        generator.Dispose();
                }
            }
        }

        public override void OnUnload(object sender, EventArgs e)
        {
            if (!ReferenceEquals(null, this.generator))
            {
                IGraphicsGenerator generator = base.Application.Services.GetService<IGraphicsGenerator>();
                // Compares references so that a generator registered by someone else is never
                // removed.
                if (ReferenceEquals(this.generator, generator))
                {
                    base.Application.Services.DeregisterService(generator);
                    this.generator = null;
                }
            }
        }

        #endregion
    }
}
