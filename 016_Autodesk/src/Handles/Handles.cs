/*
 * Wraps AutoCAD geometry, plot settings, drawing repositories and progress bars in small owning
 * handles; each handle disposes its object when the handle is disposed, and some offer release to
 * hand ownership back to the caller. The plot exception handlers turn plot-api and display-model
 * exception types into localized messages shown through ShowError. The plot handler's constructor
 * chains fresh display-model handlers after itself. The module-loading types add exceptions that
 * carry a second, nested failure, and a stack of handlers run on domain unload or process exit.
 * The file ends with fixed-size opaque structs laid out to match native records.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Handles {
	using System;
	using Autodesk.AutoCAD.DatabaseServices;
	using Autodesk.Map.IM.Collections.Generic;
	using Autodesk.Map.IM.Plot.Api;

	/// <summary>
	/// Owns a collection of regions and disposes it on Dispose; there is no release, so ownership
	/// cannot be taken back from the handle.
	/// </summary>
	internal class RegionCollectionHandle : IDisposable {
		/// <summary>
		/// May be null, meaning there is nothing to dispose.
		/// </summary>
		private IDisposableCollection<Region> m_handle;

		public RegionCollectionHandle(IDisposableCollection<Region> _ptr) {
			m_handle = _ptr;
		}

		/// <summary>
		/// SpecialName marks this as an operator method, so C++/CLI callers can reach the
		/// collection through -&gt; on the handle; ownership stays here and the handle still
		/// disposes it later.
		/// </summary>
		[SpecialName]
		public IDisposableCollection<Region> op_MemberSelection() {
			return m_handle;
		}

		/// <summary>
		/// Disposes the wrapped object only when one is held, so a handle built with null disposes
		/// nothing.
		/// </summary>
		private void DisposeHandle() {
			if (m_handle != null) {
				IDisposable disposable = m_handle;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// MarshalAs U1 gives the bool a one-byte form when it is marshalled.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid() {
			return m_handle != null;
		}

		/// <summary>
		/// Only the disposing=true path frees the wrapped object, because during finalization other
		/// managed objects may already have been collected.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				DisposeHandle();
			}
		}

		/// <summary>
		/// SuppressFinalize after the explicit dispose keeps any finalizer from running the cleanup
		/// a second time.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Same ownership pattern for a polyline; GetHandle and op_MemberSelection return the same
	/// object and neither transfers ownership.
	/// </summary>
	internal class PolylineHandle : IDisposable {
		private Polyline m_handle;

		public PolylineHandle(Polyline _ptr) {
			m_handle = _ptr;
		}

		public Polyline GetHandle() {
			return m_handle;
		}

		[SpecialName]
		public Polyline op_MemberSelection() {
			return m_handle;
		}

		private void DisposeHandle() {
			if (m_handle != null) {
				IDisposable disposable = m_handle;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid() {
			return m_handle != null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				DisposeHandle();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Owns a region but, unlike the collection handle, can give it up through release.
	/// </summary>
	internal class RegionHandle : IDisposable {
		private Region m_handle;

		public RegionHandle(Region _ptr) {
			m_handle = _ptr;
		}

		public Region GetHandle() {
			return m_handle;
		}

		/// <summary>
		/// Returns the region and clears the field, so a later Dispose finds null and does nothing;
		/// the caller then owns the region. Example: after r2 = h.release(), h.Dispose() leaves r2
		/// undisposed.
		/// </summary>
		public Region release() {
			Region handle = m_handle;
			m_handle = null;
			return handle;
		}

		private void DisposeHandle() {
			if (m_handle != null) {
				IDisposable disposable = m_handle;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid() {
			return m_handle != null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				DisposeHandle();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Starts empty; a progress bar is attached and swapped through reset, and the handle owns
	/// whichever bar is current.
	/// </summary>
	internal class ProgressBarHandle : IDisposable {
		private PltProgressBar m_handle;

		public ProgressBarHandle() {
			m_handle = null;
		}

		/// <summary>
		/// Compares by reference (the object casts bypass any overloaded ==), so passing the bar
		/// already held is a no-op and does not dispose it. Otherwise the old bar is disposed
		/// before the new one is stored; reset(null) disposes the current bar and leaves the handle
		/// empty.
		/// </summary>
		public void reset(PltProgressBar _new_ptr) {
			PltProgressBar current = m_handle;
			if ((object)current != (object)_new_ptr) {
				if (current != null) {
					IDisposable disposable = current;
					if (disposable != null) {
						disposable.Dispose();
					}
				}
				m_handle = _new_ptr;
			}
		}

		private void DisposeHandle() {
			if (m_handle != null) {
				IDisposable disposable = m_handle;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid() {
			return m_handle != null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				DisposeHandle();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Owns an external drawing repository and always disposes it with the handle; GetHandle lends
	/// it without transferring ownership.
	/// </summary>
	internal class DrawingRepositoryHandle : IDisposable {
		private PltExternalDrawingRepository m_handle;

		public DrawingRepositoryHandle(PltExternalDrawingRepository _ptr) {
			m_handle = _ptr;
		}

		public PltExternalDrawingRepository GetHandle() {
			return m_handle;
		}

		private void DisposeHandle() {
			if (m_handle != null) {
				IDisposable disposable = m_handle;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid() {
			return m_handle != null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				DisposeHandle();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Owns plot settings; as with RegionHandle, release passes ownership out and leaves nothing to
	/// dispose.
	/// </summary>
	internal class PlotSettingsHandle : IDisposable {
		private PlotSettings m_handle;

		public PlotSettingsHandle(PlotSettings _ptr) {
			m_handle = _ptr;
		}

		public PlotSettings GetHandle() {
			return m_handle;
		}

		/// <summary>
		/// After this the field is null, so GetHandle returns null as well.
		/// </summary>
		public PlotSettings release() {
			PlotSettings handle = m_handle;
			m_handle = null;
			return handle;
		}

		private void DisposeHandle() {
			if (m_handle != null) {
				IDisposable disposable = m_handle;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool valid() {
			return m_handle != null;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				DisposeHandle();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
namespace Autodesk.Map.IM.Plot.Api {
	using System;
	using System.Text;
	using System.Windows.Forms;
	using Autodesk.Map.IM.Display.DisplayModelManagement;
	using Autodesk.Map.IM.ImportExport.Exceptions;
	using Autodesk.Map.IM.Plot.Data;

	/// <summary>
	/// Presents a raw window handle as IWin32Window so it can be passed as the owner of Windows
	/// Forms windows; the handle is stored as given, without checks, and is not owned or closed
	/// here.
	/// </summary>
	internal class AutoCadWindowWrapper : IWin32Window {
		private IntPtr _hwnd;

		public AutoCadWindowWrapper(IntPtr handle) {
			_hwnd = handle;
		}

		public virtual IntPtr Handle {
			get {
				return _hwnd;
			}
		}
	}

	/// <summary>
	/// The exception handler for the display model api
	/// </summary>
	public class DisplayModelApiExceptionHandler : ExceptionHandlerBase {
		// The display model error handler
		private static DisplayModelApiExceptionHandler displayModelExceptionHandler;

		/// <summary>
		/// Get a display model exception handler instance
		/// </summary>
		/// <param name="newInstances">True to create a new instance</param>
		/// <returns>An exception handler instance</returns>
		public static IExceptionHandler GetHandler(bool newInstances) {
			// true gives an instance that is not shared; false gives the single static instance
			// built by the static constructor.
			if (newInstances) {
				return new DisplayModelApiExceptionHandler();
			}
			return displayModelExceptionHandler;
		}

		/// <summary>
		/// Get a display model exception handler instance
		/// </summary>
		/// <returns>An exception handler instance</returns>
		public static IExceptionHandler GetHandler() {
			// Returns the shared instance directly, which is the same result as GetHandler(false).
			return displayModelExceptionHandler;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		private DisplayModelApiExceptionHandler()
			: base(false) {
		}

		/// <summary>
		/// Builds the shared instance once, before the type is first used.
		/// </summary>
		static DisplayModelApiExceptionHandler() {
			displayModelExceptionHandler = new DisplayModelApiExceptionHandler();
		}
	}

	/// <summary>
	/// The exception handler for display model resources
	/// </summary>
	public class DisplayModelResourceExceptionHandler : ExceptionHandlerBase {
		// The display model resource error handler
		private static DisplayModelResourceExceptionHandler displayModelResourceExceptionHandler;

		/// <summary>
		/// Get a display model resource exception handler instance
		/// </summary>
		/// <param name="newInstances">True to create a new instance</param>
		/// <returns>An exception handler instance</returns>
		public static IExceptionHandler GetHandler(bool newInstances) {
			if (newInstances) {
				return new DisplayModelResourceExceptionHandler();
			}
			return displayModelResourceExceptionHandler;
		}

		/// <summary>
		/// Get a display model resource exception handler instance
		/// </summary>
		/// <returns>An exception handler instance</returns>
		public static IExceptionHandler GetHandler() {
			return displayModelResourceExceptionHandler;
		}

		/// <summary>
		/// Returns true only after showing a message, and false for anything that is not a
		/// DisplayModelException. Types are matched exactly through GetType, so a subclass of a
		/// listed type falls to the generic "unable to process" text.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool HandleDerived(System.Exception sysEx) {
			// A null argument is treated as a caller error and throws rather than returning false.
			if (null == sysEx) {
				throw new ArgumentNullException("sysEx");
			}
			// The as-test admits DisplayModelException and every subclass of it; the exact-type
			// checks below then choose the text.
			if (null != sysEx as DisplayModelException) {
				string path;
				Type type = sysEx.GetType();
				DisplayModelException exception = (DisplayModelException)sysEx;
				if (typeof(DisplayModelPathTooLongException) == type) {
					path = Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_pathOfDisplayModelTooLong");
				} else if (typeof(ResourceDoesNotExistException) == type) {
					path = Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_DisplayModelResourceDoesNotExist");
				} else if (typeof(ResourceExistsException) == type) {
					// ResourceExistsException shares its text with the fallback case, and the two
					// invalid-resource types below share one key.
					path = Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_DisplayModelUnableToProcess");
				} else if (typeof(ResourceInvalidException) == type) {
					path = Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_DisplayModelResourceInvalid");
				} else if (typeof(ValidationException) == type) {
					path = Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_DisplayModelResourceInvalid");
				} else {
					path = Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_DisplayModelUnableToProcess");
				}
				// The looked-up string is a format template; the exception's ResourceId fills its
				// first placeholder.
				ShowError(string.Format(path, exception.ResourceId));
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		private DisplayModelResourceExceptionHandler()
			: base(false) {
		}

		static DisplayModelResourceExceptionHandler() {
			displayModelResourceExceptionHandler = new DisplayModelResourceExceptionHandler();
		}
	}

	/// <summary>
	/// The exception handler for the plot api
	/// </summary>
	public class PlotApiExceptionHandler : ExceptionHandlerBase {
		// The plot error handler
		private static PlotApiExceptionHandler plotApiExceptionHandler;

		/// <summary>
		/// Get a plot exception handler instance
		/// </summary>
		/// <param name="newInstances">True to create a new instance</param>
		/// <returns>An exception handler instance</returns>
		public static IExceptionHandler GetHandler(bool newInstances) {
			if (newInstances) {
				return new PlotApiExceptionHandler();
			}
			return plotApiExceptionHandler;
		}

		/// <summary>
		/// Get a plot exception handler instance
		/// </summary>
		/// <returns>An exception handler instance</returns>
		public static IExceptionHandler GetHandler() {
			// Forwards to GetHandler(false), so this returns the shared instance.
			return GetHandler(false);
		}

		/// <summary>
		/// Dispatches in four groups by base type: PlotRuntimeException, PlotEngineStateException,
		/// PlotDataInvalidException and PlotProcessException. Within a group the exact type picks
		/// the message. An unknown type returns false in the runtime, engine and process groups,
		/// while in the data-invalid group it still shows a generic message and returns true.
		/// Exceptions outside PltApiException always return false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool HandleDerived(System.Exception sysEx) {
			if (null == sysEx) {
				throw new ArgumentNullException("sysEx");
			} else if (null != sysEx as PltApiException) {
				// The exact runtime type, compared with typeof below, so subclasses of listed
				// types do not match them.
				Type objectType = sysEx.GetType();
				if (null != sysEx as PlotRuntimeException) {
					if (typeof(ApplicationNotQuiescentException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_notQuiescent"));
					} else if (typeof(DocumentNotLockableException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_notLockable"));
					} else if (typeof(DocumentNotOpenException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_noDocumentOpen"));
					} else if (typeof(DocumentNotUnselectableException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_unselectDocument"));
					} else if (typeof(PlotViewportNotChangeableException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_ViewportChangeError"));
					} else if (typeof(NotInApplicationContextException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_notInAppContext"));
					} else if (typeof(PlotMapAutoCadBlockHandlingException) == objectType) {
						// The message template takes the failing draw-order index first and the
						// plot name second.
						PlotMapAutoCadBlockHandlingException exception = (PlotMapAutoCadBlockHandlingException)sysEx;
						ShowError(string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_mphAutoCADBlockHandling"), exception.DrawOrderIndex, exception.PlotName));
					} else {
						return false;
					}
					return true;
				} else if (null != sysEx as PlotEngineStateException) {
					if (objectType == typeof(PlotEngineBussyException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_PlotEngineIsBusy"));
					} else if (typeof(MustPlotToFileException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_mustPlotToFile"));
					} else if (typeof(MustPlotToPaperException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_mustPlotToPaper"));
					} else if (typeof(PlotConfigurationInvalidException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_genericPlotConfig"));
					} else if (typeof(PlotEngineStateException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_plotEngineState"));
					} else {
						return false;
					}
					return true;
				} else if (null != sysEx as PlotDataInvalidException) {
					// InvalidConfigType is used as a bit set. Bit 1 adds "geometry", bit 16 adds
					// "insertion point", any of bits 2, 4 or 8 adds "scale" just once, and bit 32
					// adds "display model existence". Items appear in this fixed order whatever
					// their bit values, so a value of 22 (16|4|2) yields insertion point, then
					// scale.
					if (typeof(MapPlaceHolderInvalidException) == objectType) {
						MapPlaceHolderInvalidException exception = (MapPlaceHolderInvalidException)sysEx;
						StringBuilder builder = new StringBuilder();
						InvalidMapPlaceHolderConfigType configType = exception.InvalidConfigType;
						// Each item goes through the list-item template, which receives the item
						// text as its only argument.
						if (0 != (((int)configType) & 1)) {
							builder.AppendFormat(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("string_commaSeparatedListItem"), Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("string_geometry"));
						}
						if (0 != (((int)configType) & 16)) {
							builder.AppendFormat(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("string_commaSeparatedListItem"), Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("string_insertionPoint"));
						}
						if ((0 != (((int)configType) & 2)) || (0 != (((int)configType) & 4)) || (0 != (((int)configType) & 8))) {
							builder.AppendFormat(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("string_commaSeparatedListItem"), Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("string_scale"));
						}
						if (0 != (((int)configType) & 32)) {
							builder.AppendFormat(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("string_commaSeparatedListItem"), Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("string_displayModelExistence"));
						}
						string message;
						// No known bit was set (for example 0 or 64), so the less specific message
						// naming only the plot is used; this also keeps the two-character removal
						// below from running on an empty builder.
						if (0 == builder.Length) {
							message = string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_mapPlaceHolderInvalid"), exception.PlotBaseName);
						} else {
							// Drops the last two characters of the built list, so the list-item
							// template must end in a two-character separator for the result to
							// read correctly.
							builder.Remove(builder.Length - 2, 2);
							message = string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_mapPlaceHolderInvalidSpecific"), exception.DrawOrderIndex, exception.PlotBaseName, builder.ToString());
						}
						ShowError(message);
					} else if (objectType == typeof(PaperNotFoundException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_PaperNameNotKnown"));
					} else if (objectType == typeof(PlotInsertionPointInvalidException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_InsertionPointIsMissing"));
					} else if (objectType == typeof(PlotScaleTooLargeException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_ScaleTooLarge"));
					} else if (objectType == typeof(PlotScaleInvalidException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_ScaleIsInvalid"));
					} else if (objectType == typeof(PlotStyleSheetInvalidException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_PlotStyleIsInvalid"));
					} else if (objectType == typeof(PlotterNotFoundException)) {
						// Prefers the plotter name, then the plot base name, then a generic text;
						// null and empty both count as missing.
						PlotterNotFoundException exception = (PlotterNotFoundException)sysEx;
						if (!string.IsNullOrEmpty(exception.PlotterName)) {
							ShowError(string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_PlotterNotFoundName"), exception.PlotterName));
						} else if (!string.IsNullOrEmpty(exception.PlotBaseName)) {
							ShowError(string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_PlotterNotFoundPlot"), exception.PlotBaseName));
						} else {
							ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_PlotterNotFoundGeneric"));
						}
					} else if (typeof(UnknownSridException) == objectType) {
						ShowError(string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_SridNotKnown"), ((UnknownSridException)sysEx).UnknownSrid));
					} else if (typeof(UnsupportedLengthUnitException) == objectType) {
						UnsupportedLengthUnitException exception = (UnsupportedLengthUnitException)sysEx;
						// IsAssignableFrom returns false for a null EntityType, so that case gets
						// the plot message rather than the map message.
						bool isMap = typeof(IPlotMap).IsAssignableFrom(exception.EntityType);
						long fid = exception.PlotEntityFid; string name = exception.PlotBaseName;
						if (isMap) {
							// The map message takes the entity fid and the plot name; the plot
							// message below takes only the name.
							ShowError(string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_invalidLengthUnitForMap"), fid, name));
						} else {
							ShowError(string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_invalidLengthUnitForPlot"), name));
						}
					} else {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_plotDataInvalid"));
					}
				} else {
					// A PltApiException outside all four groups is reported as not handled.
					if (null == sysEx as PlotProcessException) {
						return false;
					}
					if (objectType == typeof(PaperNotSupportedException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_PaperNotSupported"));
					} else if (objectType == typeof(PlotLayoutNotFoundException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_PaperspaceLayoutNotAvailable"));
					} else if (objectType == typeof(PlotViewportNotFoundException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_ViewportNotFound"));
					} else if (typeof(PlotOutputFileAccessException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_outputFileAccess"));
					} else if (objectType == typeof(PlotOutputFileExistsException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_OutputFileExists"));
					} else if (objectType == typeof(PlotRenderingException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_ExceptionDuringRendering"));
					} else if (objectType == typeof(PlotterInvalidException)) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_PlotterNotUsed"));
					} else if (typeof(DocumentWktUnsupportedException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_DocumentWktNotSupported"));
					} else if (typeof(DMMapCsConfigurationException) == objectType) {
						// An empty current code is tested first, so when both codes are empty the
						// "not expected" message is used, with an empty expected value.
						DMMapCsConfigurationException exception = (DMMapCsConfigurationException)sysEx;
						string name = exception.DmMapName;
						string current = exception.CurrentCsCode;
						string expected = exception.ExpectedCsCode;
						if (string.IsNullOrEmpty(current)) {
							ShowError(string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_DmMapEmptyCsNotExpected"), name, expected));
						} else if (string.IsNullOrEmpty(expected)) {
							ShowError(string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_DmMapEmptyCsEmptyExpected"), name, current));
						} else {
							ShowError(string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_DmMapCsUnexpected"), name, current, expected));
						}
					} else if (typeof(TemporaryFileAccessException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_tempFileAccessError"));
					} else if (typeof(ExternalDwgNotReadableException) == objectType) {
						ShowError(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_externalDocNotReadable"));
					} else if (typeof(PlotMapDwgExportException) == objectType) {
						PlotMapDwgExportException exception = (PlotMapDwgExportException)sysEx;
						ShowError(string.Format(Autodesk.Map.IM.Plot.Api.PltResources.Instance.GetString("error_unabledToExportToDwg"), exception.DmMapResourceId));
					} else {
						return false;
					}
				}
				// Reached by the data-invalid and process branches after they have shown a
				// message.
				return true;
			}
			return false;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		private PlotApiExceptionHandler()
			: base(false) {
			// Each plot handler builds fresh display-model handlers rather than using their shared
			// instances, and adds the api handler to its chain before the resource handler.
			IExceptionHandler handler = DisplayModelApiExceptionHandler.GetHandler(true);
			AddToHandlerChain(handler);
			IExceptionHandler handler0 = DisplayModelResourceExceptionHandler.GetHandler(true);
			AddToHandlerChain(handler0);
		}

		/// <summary>
		/// Building the shared plot handler also builds one display-model api handler and one
		/// resource handler for its chain.
		/// </summary>
		static PlotApiExceptionHandler() {
			plotApiExceptionHandler = new PlotApiExceptionHandler();
		}
	}
} // namespace Autodesk.Map.IM.Plot.Api
namespace ModuleLoading {
	using System;
	using System.Collections;
	using System.Globalization;
	using System.Runtime.ConstrainedExecution;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Threading;

	/// <summary>
	/// Serializable exception for a module that failed to load; the protected constructor is the
	/// one deserialization calls.
	/// </summary>
	[Serializable]
	internal class ModuleLoadException : Exception {
		/// <summary>
		/// Message text for a failure raised while the first load failure was being handled.
		/// </summary>
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		/// <summary>
		/// This constructor is needed for serialization. 
		/// </summary>
		protected ModuleLoadException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}

		public ModuleLoadException(string message, Exception innerException)
			: base(message, innerException) {
		}

		public ModuleLoadException(string message)
			: base(message) {
		}
	}

	/// <summary>
	/// Keeps the primary failure as InnerException and a later failure in NestedException, so
	/// ToString can report both.
	/// </summary>
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException {
		private Exception m_nestedException;

		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		/// <summary>
		/// This constructor is needed for serialization.
		/// </summary>
		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			// Reads the nested exception under the same key GetObjectData writes; the two keys
			// must stay identical or the value is lost.
			NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
		}

		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
			: base(message, innerException) {
			NestedException = nestedException;
		}

		public Exception NestedException {
			get {
				return m_nestedException;
			}
			set {
				m_nestedException = value;
			}
		}

		/// <summary>
		/// Fills the four-part template with the exception type, message, primary exception and
		/// nested exception, using empty text for any part that is null. For example, with no
		/// nested exception the nested section is printed with nothing between its markers.
		/// </summary>
		public override string ToString() {
			string text;
			if (InnerException != null) {
				text = InnerException.ToString();
			} else {
				text = string.Empty;
			}
			string text2;
			if (NestedException != null) {
				text2 = NestedException.ToString();
			} else {
				text2 = string.Empty;
			}
			object[] array = new object[4];
			array[0] = GetType();
			string arg;
			if (Message != null) {
				arg = Message;
			} else {
				arg = string.Empty;
			}
			array[1] = arg;
			string arg2;
			if (text != null) {
				arg2 = text;
			} else {
				arg2 = string.Empty;
			}
			array[2] = arg2;
			string arg3;
			if (text2 != null) {
				arg3 = text2;
			} else {
				arg3 = string.Empty;
			}
			array[3] = arg3;
			// Formatting uses the current culture.
			return string.Format(CultureInfo.CurrentCulture, formatString, array);
		}

		/// <summary>
		/// The base writes the standard exception fields first; the nested exception is added after
		/// them under its own key.
		/// </summary>
		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			info.AddValue("NestedException", NestedException, typeof(Exception));
		}
	}

	/// <summary>
	/// A stack of EventHandler callbacks that all run when the application domain unloads or the
	/// process exits. Its single instance is created in the static constructor and registers itself
	/// for both events.
	/// </summary>
	internal class ModuleUninitializer : Stack {
		/// <summary>
		/// Guards both the pushes in AddHandler and the enumeration at unload.
		/// </summary>
		private static object @lock;

		internal static ModuleUninitializer _ModuleUninitializer;

		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler) {
			bool lockTaken = false;
			// Marks the following try so its finally is prepared ahead of time, letting the lock
			// release run even under out-of-band failures.
			RuntimeHelpers.PrepareConstrainedRegions();
			try {
				// The lockTaken form sets the flag only when the lock is acquired, so the finally
				// releases only a lock that is actually held.
				Monitor.Enter(@lock, ref lockTaken);
				RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			} finally {
				if (lockTaken) {
					Monitor.Exit(@lock);
				}
			}
		}

		[SecurityCritical]
		static ModuleUninitializer() {
			@lock = new object();
			_ModuleUninitializer = new ModuleUninitializer();
		}

		[SecuritySafeCritical]
		private ModuleUninitializer() {
			// The same delegate is attached to both events, so either event runs every registered
			// handler.
			EventHandler value = SingletonDomainUnload;
			AppDomain.CurrentDomain.DomainUnload += value;
			AppDomain.CurrentDomain.ProcessExit += value;
		}

		[SecurityCritical]
		[PrePrepareMethod]
		private void SingletonDomainUnload(object source, EventArgs arguments) {
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try {
				Monitor.Enter(@lock, ref lockTaken);
				foreach (EventHandler current in ((IEnumerable)this)) {
					current(source, arguments);
				}
			} finally {
				if (lockTaken) {
					Monitor.Exit(@lock);
				}
			}
		}
	}
} // namespace ModuleLoading

/// <summary>
/// Opaque block whose size, 122 bytes, is fixed by StructLayout to match a native record; the
/// single long field sets alignment and is not the record's content. NativeCppClass marks it as a
/// native C++ type, and UnsafeValueType flags it as holding an unmanaged buffer that could be
/// overrun.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=122)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeRecord122 {
	private long data;
}

/// <summary>
/// Same opaque pattern as the 122-byte record, with a fixed size of 33 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=33)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeRecord33 {
	private long data;
}

/// <summary>
/// Same opaque pattern with a fixed size of 41 bytes; the attribute order has no effect.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=41)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeRecord41 {
	private long data;
}

/// <summary>
/// Same opaque pattern with a fixed size of 44 bytes.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=44)]
[UnsafeValueType]
internal struct NativeRecord44 {
	private long data;
}

/// <summary>
/// Same opaque pattern with a fixed size of 49 bytes.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=49)]
[UnsafeValueType]
internal struct NativeRecord49 {
	private long data;
}

/// <summary>
/// Same opaque pattern with a fixed size of 50 bytes.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=50)]
[UnsafeValueType]
internal struct NativeRecord50 {
	private long data;
}

/// <summary>
/// Same opaque pattern with a fixed size of 51 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=51)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeRecord51 {
	private long data;
}

/// <summary>
/// Same opaque pattern with a fixed size of 114 bytes.
/// </summary>
[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=114)]
internal struct NativeRecord114 {
	private long data;
}

/// <summary>
/// Opaque 20-byte native record whose int field gives it four-byte alignment; unlike the long-based
/// records it carries no UnsafeValueType flag.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=20)]
internal struct NativeRecord20 {
	private int data;
}

/// <summary>
/// Same int-based opaque pattern with a fixed size of 28 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=28)]
[NativeCppClass]
internal struct NativeRecord28 {
	private int data;
}

/// <summary>
/// Same int-based opaque pattern with a fixed size of 12 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=12)]
[NativeCppClass]
internal struct NativeRecord12 {
	private int data;
}
