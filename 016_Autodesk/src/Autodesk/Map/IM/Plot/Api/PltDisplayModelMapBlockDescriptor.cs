using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	/// Implements the core data for identifying AutoCAD blocks associated with
	/// the Display Model Map Ref
	/// </summary>
	/// 
	/// <remarks>This class is volatile and may change in future without notification. Do not
	/// depend on it in your software.</remarks>
	/// 
	/// <seealso cref="PltDisplayModelMapBlockRefDescriptor"/>
	/// 
	public class PltDisplayModelMapBlockDescriptor
	{
		/// <summary>
		/// Holds data about the AutoCAD block definition object associated with the
		/// Display Model Map Ref
		/// </summary>
		private ObjectId blockId;

		/// <summary>
		/// Holds the ObjectIds of the AutoCAD layer objects referenced by the
		/// block.
		/// </summary>
		private ObjectIdCollection blockLayerIds;

		/// <summary>
		/// Helper method to create a copy of a collection of object ids (in order
		/// to prevent speadhsheet effects of subsequent modifications of the original
		/// collection).
		/// </summary>
		/// <param name="sourceIds">
		/// The collection to create a copy from.
		/// </param>
		private void CopyLayerIds( ObjectIdCollection sourceIds )
		{
			// A null collection is rejected, so BlockLayerIds is never null after construction.
			if( null == sourceIds )
			{
				throw new ArgumentNullException( "sourceIds" );
			}
			if( 0 == sourceIds.Count )
			{
				// An empty source gets a fresh collection rather than the caller's, so the two are
				// never shared.
				blockLayerIds = new ObjectIdCollection();
			}
			else
			{
				ObjectId[] layerIdtmp = new ObjectId[sourceIds.Count];
				// Copying through an array keeps the ids but cuts the tie to the source, so later
				// Add or Remove on either side does not touch the other.
				sourceIds.CopyTo( layerIdtmp , 0 );
				blockLayerIds = new ObjectIdCollection( layerIdtmp );
			}
		}

		/// <summary>
		/// Explicit copy constructor (required to avoid spreadsheet effects of subsequent
		/// modifications of collections)
		/// </summary>
		/// <param name="source">
		/// The descriptor to copy.
		/// </param>
		internal PltDisplayModelMapBlockDescriptor( PltDisplayModelMapBlockDescriptor source )
		{
			// ObjectId is a struct, so plain assignment already copies it; only the collection
			// needs CopyLayerIds.
			blockId = source.blockId;
			CopyLayerIds( source.blockLayerIds );
		}
		
		/// <summary>
		/// Constructor taking all information of a block definition description.
		/// </summary>
		/// <param name="blockId">
		/// ObjectId of the block definition (the original one) associated
		/// with the Display Model Map Ref.
		/// </param>
		/// <param name="blockLayerIds">
		/// ObjectIds of the AutoCAD Layer which are associated with / referenced by
		/// the block's elemens.
		/// </param>
		internal PltDisplayModelMapBlockDescriptor( ObjectId blockId ,
		                                            ObjectIdCollection blockLayerIds )
		{
			this.blockId = blockId;
			CopyLayerIds( blockLayerIds );
		}
		
		/// <summary>
		/// Stores a new copy of this block descriptor in the variable specified.
		/// </summary>
		/// 
		/// <param name="copy">
		/// Receives the new instance of the block descriptor.
		/// </param>
		public void op_Implicit( ref PltDisplayModelMapBlockDescriptor copy )
		{
			// Despite its name this is an ordinary method, not a C# conversion operator; the
			// caller's variable is overwritten with a new copy.
			copy = new PltDisplayModelMapBlockDescriptor( this );
		}

		/// <summary>
		/// Creates a new copy of this block descriptor.
		/// </summary>
		/// 
		/// <returns>
		/// New instance of the block descriptor
		/// </returns>
		public PltDisplayModelMapBlockDescriptor op_Implicit()
		{
			return new PltDisplayModelMapBlockDescriptor( this );
		}

		/// <summary>
		/// ObjectId of the AutoCAD block definition associated with the Display Model Map Ref.
		/// </summary>
		public ObjectId BlockId
		{
			get { return blockId; }
		}

		/// <summary>
		/// Collection of the AutoCAD Layer objects associated with / referenced by the
		/// block.
		/// </summary>
		public ObjectIdCollection BlockLayerIds
		{
			// Returns the internal collection itself, so a caller's changes show up in this
			// descriptor until it is copied.
			get { return blockLayerIds; }
		}
	}
}
