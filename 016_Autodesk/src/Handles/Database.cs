/*
 * Wraps one AutoCAD database or spatial filter in a disposable holder that disposes the wrapped
 * object when the holder is disposed. Callers reach the object through op_MemberSelection, and a
 * spatial filter can be taken back with release so the holder no longer disposes it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;

#pragma warning disable 1591

namespace Handles
{
	internal class DatabaseHandle : IDisposable
	{
		private Autodesk.AutoCAD.DatabaseServices.Database m_handle;

		public DatabaseHandle(Autodesk.AutoCAD.DatabaseServices.Database _ptr)
		{
			this.m_handle = _ptr;
		}

		public Autodesk.AutoCAD.DatabaseServices.Database GetDatabase()
		{
			return this.m_handle;
		}

		/// <summary>
		/// Returns the wrapped database itself; ownership stays with the handle, so the result must
		/// not be used after Dispose.
		/// </summary>
		[SpecialName]
		public Autodesk.AutoCAD.DatabaseServices.Database op_MemberSelection()
		{
			return this.m_handle;
		}

		private void DisposeHandle()
		{
			if (this.m_handle != null)
				((IDisposable) this.m_handle).Dispose();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid()
		{
			return this.m_handle != null;
		}

		/// <summary>
		/// Only a call with disposing true disposes the wrapped object; false does nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
				this.DisposeHandle();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

namespace Handles
{
	internal class SpatialFilterHandle : IDisposable
	{
		private SpatialFilter m_handle;
        
		public SpatialFilterHandle(SpatialFilter _ptr)
		{
			this.m_handle = _ptr;
		}

		[SpecialName]
		public SpatialFilter op_MemberSelection()
		{
			return this.m_handle;
		}

		/// <summary>
		/// Hands ownership to the caller: the field is cleared, so a later Dispose skips the filter
		/// and op_MemberSelection returns null.
		/// </summary>
		public SpatialFilter release()
		{
			SpatialFilter spatialFilter = this.m_handle;
			this.m_handle = null;
			return spatialFilter;
		}

		/// <summary>
		/// The null check makes disposal a no-op after release or when null was wrapped.
		/// </summary>
		private void DisposeHandle()
		{
			if (this.m_handle != null)
				((IDisposable) this.m_handle).Dispose();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid()
		{
			return this.m_handle != null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
				this.DisposeHandle();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
