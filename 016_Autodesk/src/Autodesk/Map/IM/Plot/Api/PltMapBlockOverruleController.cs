using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Handles;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	/// Controll visibility of a PltDisplayModelMapBlockRefDescriptor block reference instance
	/// using overruling (sets and resets overruling settings).
	/// </summary>
	/// 
	/// <remarks>This class is volatile and may change in future without notification. Do not
	/// depend on it in your software.</remarks>	
	public class PltMapBlockOverruleController
	{

		/// <summary>
		/// ObjectId of the block reference instance this project overruling instance
		/// controls overruling for.
		/// </summary>
		private ObjectId blockRefId;

		/// <summary>
		/// The document instance the block instance is associated with.
		/// </summary>
		private Document targetDocument;

		/// <summary>
		///  Helper object that allows to lock access while overruling is accessed and
		///  manupilated initially.
		/// </summary>
		/// <remarks>
		///  It might be overhead to use the overruling lock using for every instance
		///  of this class, however, the lock is extremely quick anyway, this overhead
		///  is neglectable.
		/// </remarks>
		static private Object overrulingLock;
		
		/// <summary>
		///  Stores whether overruling has been initialized for all attributes that
		///  need initialization only once using the overruling lock.
		/// </summary>
		static private volatile bool overrulingInitialized;

		static PltMapBlockOverruleController()
		{
			// The lock object is created once per AppDomain and shared by every controller, so all
			// overrule setup is serialized.
			overrulingLock = new Object();
			overrulingInitialized = false;
		}
	
		/// <summary>
		/// Initialize a new instance of the PltMapBlockOverruleController class
		/// using the specified map block references descriptor
		/// </summary>
		/// 
		/// <param name="targetDocument">
		/// The document the constructed oveerrule controller is operating on - must not be
		/// null.
		/// </param>
		/// 
		/// <param name="mapDescriptor">
		/// The descriptor of the block reference to be controlled
		/// </param>
		/// 
		/// <exception cref="ArgumentException">
		/// Thrown if the supplied block reference description points to a block reference
		/// which has already been destroyed.
		/// </exception>
		public PltMapBlockOverruleController( Document targetDocument ,
		                                      PltDisplayModelMapBlockRefDescriptor mapDescriptor )
		{
			if( null == targetDocument )
			{
				throw new ArgumentNullException( "targetDocument" );
			}
			// mapDescriptor is not checked for null, so a null descriptor throws
			// NullReferenceException here.
			if( mapDescriptor.BlockRefId.IsNull ||
			    mapDescriptor.BlockRefId.IsEffectivelyErased ||
			    mapDescriptor.BlockRefId.IsErased )
			{
				// The parameter name in the exception is "mapRefDescriptor", which does not match
				// the actual parameter name.
				throw new ArgumentException( "The block reference is either"+
				                             " null or has already been deleted","mapRefDescriptor"
				                           );
			}
			blockRefId = mapDescriptor.BlockRefId;
			this.targetDocument = targetDocument;
		}
		
		/// <summary>
		/// Associate the current map block ref instance with the model space of the drawing
		/// specified on controller construction.
		/// </summary>
		public void AssociateWithModelSpace()
		{
			// A null ObjectId stands for model space in the visible-viewport set.
			ICollection<ObjectId> visibleViewport = new HashSet<ObjectId>();
			ObjectId viewportIdMS = ObjectId.Null;
			visibleViewport.Add( viewportIdMS );
			// true picks the model-space mode here; AssociateWithViewport passes false with a real
			// viewport id.
			PltMapBlockOverrule.SetVisiblity( targetDocument , blockRefId , true , visibleViewport
			                                );
		}
		
		/// <summary>
		/// Associate the current map block ref instance with the viewport specified.
		/// </summary>
		/// 
		/// <param name="viewportId">
		/// An object id of an AutoCAD Viewport entity.
		/// </param>
		public void AssociateWithViewport( ObjectId viewportId )
		{
			ICollection<ObjectId> visibleViewport = new HashSet<ObjectId>();
			visibleViewport.Add( viewportId );
			PltMapBlockOverrule.SetVisiblity( targetDocument , blockRefId , false , visibleViewport
			                                );
		}
		
		/// <summary>
		/// Clears all overrule configurations for all objects held by the overrule class
		/// <see cref="PltMapBlockOverrule">PltMapBlockOverrule</see> of the document specified.
		/// </summary>
		/// 
		/// <param name="targetDocument">
		/// The document for which all overrides shall be cleared, must not be <see
		/// langword="null" />
		/// </param>
		static public void ClearOverrules( Document targetDocument )
		{
			PltMapBlockOverrule.ClearVisibilitySettings( targetDocument );
		}
		
		/// <summary>
		/// Clears all overrule configurations for the block reference instance manipulated
		/// by the overrule controller class
		/// <see cref="PltMapBlockOverrule">PltMapBlockOverrule</see> of the document specified.
		/// </summary>
		public void ClearOverrules()
		{
			PltMapBlockOverrule.ClearVisibilitySettings( targetDocument , blockRefId );
		}
		
		/// <summary>
		/// Returns whether currently the Plt Overruling support class
		/// <see cref="PltMapBlockOverrule">PltMapBlockOverrule</see> has been initialized.
		/// </summary>
		///
		/// <remarks>
		/// If overruling has not yet been initialized, using the Overruling class
		/// <see cref="PltMapBlockOverrule">PltMapBlockOverrule</see> is considered
		/// unsafe and should be avoided (does not mean that valid class instances and
		/// filters do not exist, just that the initialization provided by this class
		/// has not been applied).
		/// </remarks>
		static public bool IsOverruling
		{
			get
			{
				bool result;
				using( new SyncLockGuard( new PltSyncLock( overrulingLock ) ) )
				{
					// Both the one-time setup and AutoCAD's global Overruling switch must be on;
					// either one alone returns false.
					result = overrulingInitialized && Overrule.Overruling;
				}
				return result;
			}

			set
			{
				using( new SyncLockGuard( new PltSyncLock( overrulingLock ) ) )
				{
					// Registration runs at most once per process; a second AddOverrule for the
					// same class would register the same instance again.
					if( overrulingInitialized == false )
					{		// This is a workaround as overruling filters can not be cleared
							// easily - do not clear their content but reset the filters
							// instead...
						PltMapBlockOverrule TheOverrule = PltMapBlockOverrule.Instance;	
						// The overrule is registered for every BlockReference; SetCustomFilter
						// narrows it to the blocks it tracks.
						Overrule.AddOverrule( RXObject.GetClass( typeof( BlockReference ) ) ,
						                      TheOverrule , false );
						TheOverrule.SetCustomFilter();
						overrulingInitialized = true;
					}
					// Overrule.Overruling is a global AutoCAD switch, so setting it affects every
					// overrule in the session, not only this one.
					if( value != Overrule.Overruling )
					{
						Overrule.Overruling = value;
					}
				}
			}
		}
	}
}
