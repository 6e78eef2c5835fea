using System;
using Autodesk.AutoCAD.PlottingServices;

namespace Handles
{
	/// <summary>
	/// Owns a plot configuration and disposes it when the handle is disposed.
	/// </summary>
	internal class PlotConfigHandle : IDisposable
	{
		/// <summary>
		/// The plot configuration this handle owns.
		/// </summary>
		private PlotConfig m_handle;

		/// <summary>
		/// Creates a handle that owns the plot configuration specified.
		/// </summary>
		public PlotConfigHandle( PlotConfig _ptr )
		{
			// Ownership is taken over here, and there is no release, so the configuration always
			// ends with this handle.
			m_handle = _ptr;
		}

		/// <summary>
		/// Returns the plot configuration.
		/// </summary>
		public PlotConfig GetHandle()
		{
			return m_handle;
		}

		/// <summary>
		/// Gives member access to the plot configuration.
		/// </summary>
		public PlotConfig op_MemberSelection()
		{
			// Returns the same reference as GetHandle; it is only valid until Dispose.
			return m_handle;
		}

		/// <summary>
		/// Disposes the plot configuration if the handle holds one.
		/// </summary>
		private void DestroyHandle()
		{
			if( m_handle != null )
			{
				// The field is not cleared afterwards, so a second Dispose disposes the
				// configuration again.
				IDisposable disposable = m_handle;
				disposable.Dispose();
			}
		}

		/// <summary>
		/// Disposes the plot configuration when called from Dispose().
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
			if( disposing )
			{
				DestroyHandle();
			}
		}

		/// <summary>
		/// IDisposable implementation.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}
	}
}
