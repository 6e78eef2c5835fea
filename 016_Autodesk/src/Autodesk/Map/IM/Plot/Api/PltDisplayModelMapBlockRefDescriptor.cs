using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Map.IM.Plot.Api
{
    /// <summary>
    /// Implements the data identifying a DM Map and its related entities in
    /// the design file after it had been exported and converted to MD
    /// specification.
    /// </summary>
    /// <remarks>This class is volatile and may change in future without notification. Do not
    /// depend on it in your software.
    /// </remarks>
    public class PltDisplayModelMapBlockRefDescriptor :PltDisplayModelMapBlockDescriptor
    {
		/// <summary>
		/// ObjectId of the Map's block reference entity.
		/// </summary>
		private ObjectId blockReferenceId;

		/// <summary>
		/// ObjectId of the Layer reference entity of the Display Model Map Ref.
		/// </summary>
		private ObjectId referenceLayerId;

		/// <summary>
		/// Explicit copy constructor (required to prevent spreadsheet effects when copying
		/// collections)
		/// </summary>
		/// <param name="source">
		/// The descriptor to copy.
		/// </param>
		internal PltDisplayModelMapBlockRefDescriptor( PltDisplayModelMapBlockRefDescriptor source )
			:base(source)
		{
			// The base constructor has already deep-copied the layer ids; the two struct ids are
			// copied by value.
			blockReferenceId = source.blockReferenceId;
			referenceLayerId = source.referenceLayerId;
		}
		
		/// <summary>
		/// Constructor taking all information of a block reference description.
		/// </summary>
		/// <param name="blockDescriptor">
		/// Descriptor of the associated block definition
		/// </param>
		/// <param name="blockReferenceId">
		/// ObjectId of the block reference entity
		/// </param>
		/// <param name="referenceLayerId">
		/// ObjectId of the AutoCAD Layer objects associated with / referenced by
		/// the block definition.
		/// </param>
		internal PltDisplayModelMapBlockRefDescriptor( PltDisplayModelMapBlockDescriptor
		                                               blockDescriptor ,
		                                               ObjectId blockReferenceId ,
		                                               ObjectId referenceLayerId )
			:base(blockDescriptor)
		{
			// The block descriptor is deep-copied by the base constructor, so later changes to
			// blockDescriptor's collection do not reach this instance.
			this.blockReferenceId = blockReferenceId;
			this.referenceLayerId = referenceLayerId;
		}
		
		/// <summary>
		/// Stores a new copy of this block reference descriptor in the variable specified.
		/// </summary>
		/// 
		/// <param name="copy">
		/// Receives the new instance of the block reference descriptor.
		/// </param>
        public void op_Implicit( ref PltDisplayModelMapBlockRefDescriptor copy )
        {
            copy = new PltDisplayModelMapBlockRefDescriptor( this );
        }

		/// <summary>
		/// Creates a new copy of this block reference descriptor.
		/// </summary>
		/// 
		/// <returns>
		/// New instance of the block reference descriptor
		/// </returns>
        public new PltDisplayModelMapBlockRefDescriptor op_Implicit()
        {
            // new hides the base op_Implicit, so a call through a base-typed reference returns
            // only a base copy and drops BlockRefId and LayerId.
            return new PltDisplayModelMapBlockRefDescriptor( this );
        }
		
		/// <summary>
		/// ObjectId of the AutoCAD Block Reference Object
		/// </summary>
		public ObjectId BlockRefId
		{
			get { return blockReferenceId; }
		}
		
		/// <summary>
		/// ObjectId of the AutoCAD layer the block reference is on.
		/// </summary>
		public ObjectId LayerId
		{
			get { return referenceLayerId; }
		}
		
		/// <summary>
		/// Returns the collection of all AutoCAD layer object referenced be the block
		/// and its block definition, as well as the layer the block is on itself.
		/// </summary>
		public ObjectIdCollection AllRefLayerIds
		{
			get
			{
				// A new collection is built on every call, so changing the result never changes
				// the descriptor.
				ObjectIdCollection layers = new ObjectIdCollection();
				foreach( ObjectId id in BlockLayerIds )
				{
					layers.Add( id );
				}
				// A null layer id is left out. For a block on layer A with block layers A and B
				// the result is A, B, A, because duplicates are kept.
				if( false == referenceLayerId.IsNull )
				{
					layers.Add( referenceLayerId );
				}
				return layers;
			}
		}
    }
}
