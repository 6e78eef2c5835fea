using System;
using Autodesk.Map.IM.Plot.Data;
using Autodesk.Map.IM.Data.UnitSupport;
namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	///   Indicates that the length unit of the start and end vertex of a PlotEntityLine are
	///   different or that is not supported at all.
	/// </summary>
	 
	public class UnsupportedLengthUnitException : PlotDataInvalidException
	{
		/// <summary>
		///   Fid of the unsupported entity.
		/// </summary>
		private Int64 plotEntityFid;

		/// <summary>
		///   Fid of the base that contains the unsupported entity.
		/// </summary>
		private Int64 parentPlotBaseFid;

		/// <summary>
		///   Name of the base that contains the unsupported entity.
		/// </summary>
		private string parentPlotBaseName;

		/// <summary>
		///   The unsupported or different unit.
		/// </summary>
		private MeasuringUnit lengthUnit;

		/// <summary>
		///   Type of the unsupported entity.
		/// </summary>
		private Type entityType;
		
				/// <summary>
				///   Creates an instance of UnsupportedLengthUnitException.
				/// </summary>
				/// 
				/// <param name="parentPlotBase">
				///   The corresponding plot or plot template.
				/// </param>
				/// 
				/// <param name="plotEntity">
				///   The PlotEntityLine which holds inconsistent or unsupported length unit
				///   information.
				/// </param>
				/// 
				/// <param name="lengthUnit">
				///   The length unit information of the start or end vertex which is different
				///   or invalid.
				/// </param>
		public UnsupportedLengthUnitException( IPlotBase parentPlotBase ,
		                                       IPlotEntity plotEntity ,
		                                       MeasuringUnit lengthUnit )
		{
			// Both arguments are checked before any field is set, so a partly filled exception is
			// never thrown from here.
			if( null == parentPlotBase )
			{
				throw new ArgumentNullException( "parentPlotBase" );
			}
			if( null == plotEntity )
			{
				throw new ArgumentNullException( "plotEntity" );
			}
			// Reading Feature.FID assumes Feature is set on both objects; a null Feature fails
			// here with no argument check.
			parentPlotBaseFid = parentPlotBase.Feature.FID;
			parentPlotBaseName = parentPlotBase.Name;
			plotEntityFid = plotEntity.Feature.FID;
			// This is the runtime type, so a derived entity reports its own class and not
			// IPlotEntity.
			entityType = plotEntity.GetType();
			// A value outside the enum, for example a cast integer, is stored as NotSpecified, so
			// LengthUnit only ever returns a named member.
			this.lengthUnit = Enum.IsDefined( typeof( MeasuringUnit ) , lengthUnit ) ? lengthUnit :
			                  MeasuringUnit.NotSpecified;
		}

		/// <summary>
		///   Initializes a new instance of the UnsupportedLengthUnitException class.
		/// </summary>
		public UnsupportedLengthUnitException()
		{
			// -1 marks "no FID known" and cannot be taken for a real feature id.
			plotEntityFid = -1;
			parentPlotBaseFid = -1;
			parentPlotBaseName = string.Empty;
			lengthUnit = MeasuringUnit.NotSpecified;
			// Null here is what EntityType documents for the "not available" case.
			entityType = null;
		}
		
		/// <summary>
		///   Fid of the base that contains the plot entity with the erroneous unit.
		/// </summary>
		public Int64 PlotBaseFid
		{
			get { return parentPlotBaseFid; }
		}
		
		/// <summary>
		///   Name of the base that contains the plot entity with the erroneous unit.
		/// </summary>
		public string PlotBaseName
		{
			get { return parentPlotBaseName; }
		}
		
		/// <summary>
		///   Fid of the plot entity with the erroneous unit.
		/// </summary>
		public Int64 PlotEntityFid
		{
			get { return plotEntityFid; }
		}

		/// <summary>
		///   If available the type of the plot entity with the erroneous unit otherwise
		///   <see langword="null" /> .
		/// </summary>
		public Type EntityType
		{
			get { return entityType; }
		}

		/// <summary>
		///   If erroneous returns the plot entity's unit - otherwise the unit would be
		///   invalid or set to MeasuringUnit.NotSpecified.
		/// </summary>
		public MeasuringUnit LengthUnit
		{
			get { return lengthUnit; }
		}
	}
}
