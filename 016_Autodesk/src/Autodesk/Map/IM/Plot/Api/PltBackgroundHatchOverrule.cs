/*
 * Hides plot hatches outside their target viewport. A hatch with the plot's extended data and a
 * target viewport id draws only in the viewport with that handle, and other hatches draw normally.
 * The single instance is registered for Hatch, filtered to plot data, on the first IsOverruling
 * set.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.Map.IM.Plot.Api
{
	public class PltBackgroundHatchOverrule : DrawableOverrule
  {
		public static PltBackgroundHatchOverrule Instance
    {
			get
			{
				return singletonInstance;
			}
		}

		/// <summary>
		/// True only once registered and while the global Overrule.Overruling switch, shared by all
		/// overrules, is on.
		/// </summary>
		public static bool IsOverruling
    {
			get
      {
        return overrulingInitialized && Overrule.Overruling;
			}
			set
      {
        // Registers once; later sets only flip the global switch.
        if(!overrulingInitialized)
        {
          PltBackgroundHatchOverrule overrule = PltBackgroundHatchOverrule.Instance;
          Overrule.AddOverrule(RXObject.GetClass(typeof(Hatch)), overrule, false);
					overrule.SetXDataFilter("TbPlotXData");
					overrulingInitialized = true;
				}

				if(value != Overrule.Overruling)
				{
					Overrule.Overruling = value;
				}
			}
		}

		public override void ViewportDraw(Drawable drawable, ViewportDraw viewportDraw)
		{
      Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
      Hatch hatch = drawable as Hatch;

			if (null == hatch)
      {
				base.ViewportDraw(drawable, viewportDraw);
				return;
			}
			// Lock the document
			using(PltDocumentLocker docLocker = new PltDocumentLocker(doc, false))
			{
				try
        {
					using(Transaction transaction = doc.TransactionManager.StartTransaction())
          {
            DBObject obj = transaction.GetObject(hatch.ObjectId, OpenMode.ForRead);
						PltXDataReader reader = new PltXDataReader(obj);

						if(reader.IsTbPlot)
            {
							long id = 0;
							// The handle value is stored as invariant decimal text; without it the
							// hatch draws normally below.
							if(reader.TryGetLong("ADSK_TOPOBASE_PLOT_ENTITY_TARGET_VIEWPORT_ID", ref id))
							{
								transaction.Commit();

								// In other viewports this returns without drawing, hiding the
								// hatch there.
								if(id != viewportDraw.ViewportObjectId.Handle.Value)
								{
									return;
								}

								// this is the hatch of the viewport we need to plot
								base.ViewportDraw(drawable, viewportDraw);
								return;
							}
						}

						transaction.Commit();
					}
				}
				catch(Autodesk.AutoCAD.Runtime.Exception)
        {
				}

				// Also reached after a swallowed AutoCAD exception.
				base.ViewportDraw(drawable, viewportDraw);
			}
		}

		/// <summary>
		/// Returning false makes AutoCAD call ViewportDraw per viewport, where the choice is made.
		/// </summary>
		public override bool WorldDraw(Drawable drawable, WorldDraw worldDraw)
    {
			return false;
		}

		// hide constructor
		private PltBackgroundHatchOverrule()
    {
		}

		static PltBackgroundHatchOverrule()
    {
			overrulingInitialized = false;
			singletonInstance = new PltBackgroundHatchOverrule();
		}

		private static PltBackgroundHatchOverrule singletonInstance;
		private static bool overrulingInitialized;

  }
}
