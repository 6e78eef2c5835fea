/*
 * Routes cut, copy, paste and delete requests and edit-availability notices through static events
 * that any code can raise through the Do methods, and tracks focus changes in registered control
 * trees. Registering a control hooks GotFocus and LostFocus on it and, recursively, on its child
 * controls, and each focus change sets a shared dirty flag. While that flag is set, each
 * Application.Idle raise starts a one-millisecond Windows Forms timer whose tick stops and
 * disposes that timer and clears the flag. EditAvailabilityEventArgs carries four flags that say
 * which edit commands are available.
 */
using System;
using System.Windows.Forms;
using System.Collections;


namespace Autodesk.Gis.Publish.UI
{
	public class CutCopyPasteHandler
	{
		public delegate void EditAvailabilityEventType(object sender, EditAvailabilityEventArgs args);
		public static event EventHandler CutNeeded = null;
		public static event EventHandler DeleteNeeded = null;
		public static event EventHandler CopyNeeded = null;
		public static event EventHandler PasteNeeded = null;

		public static event EditAvailabilityEventType EditAvailabilityChange = null;


		/// <summary>
		/// Holds every argument passed to RegisterControl, including null, until DeregisterControl
		/// removes it.
		/// </summary>
		static ArrayList listeners = new ArrayList();
		internal static MenuItem menuItemDelete = null;
		internal static MenuItem menuItemCut = null;
		internal static MenuItem menuItemCopy = null;
		internal static MenuItem menuItemPaste = null;
		/// <summary>
		/// Set by any focus change in a registered tree and cleared by the timer tick, so
		/// Application_Idle starts timers only after focus has moved.
		/// </summary>
		static bool dirty = false;

		static CutCopyPasteHandler()
		{
			// Hooked once, when the type is first used, so the idle check runs for the
			// application's whole lifetime.
			Application.Idle += new EventHandler(Application_Idle);
		}

		private CutCopyPasteHandler()
		{
			CutNeeded += new EventHandler(CutCopyPasteHandler_CutNeeded);
			DeleteNeeded += new EventHandler(CutCopyPasteHandler_DeleteNeeded);
			CopyNeeded += new EventHandler(CutCopyPasteHandler_CopyNeeded);
			PasteNeeded += new EventHandler(CutCopyPasteHandler_PasteNeeded);
			EditAvailabilityChange += new EditAvailabilityEventType(CutCopyPasteHandler_EditAvailabilityChange);
		}

		void CutCopyPasteHandler_CutNeeded(object sender, EventArgs e)
		{
		}

		void CutCopyPasteHandler_DeleteNeeded(object sender, EventArgs e)
		{
		}

		void CutCopyPasteHandler_CopyNeeded(object sender, EventArgs e)
		{
		}

		void CutCopyPasteHandler_PasteNeeded(object sender, EventArgs e)
		{
		}

		void CutCopyPasteHandler_EditAvailabilityChange(object sender, EditAvailabilityEventArgs args)
		{
		}

		/// <summary>
		/// The null checks here and in the other Do methods are needed because an event with no
		/// subscribers is null, and invoking it would throw NullReferenceException.
		/// </summary>
		public static void DoCutNeeded(object sender)
		{
			if (null != CutNeeded)
			{
				CutNeeded(sender, EventArgs.Empty);
			}
		}
		public static void DoDeleteNeeded(object sender)
		{
			if (null != DeleteNeeded)
			{
				DeleteNeeded(sender, EventArgs.Empty);
			}
		}
		public static void DoCopyNeeded(object sender)
		{
			if (null != CopyNeeded)
			{
				CopyNeeded(sender, EventArgs.Empty);
			}
		}
		public static void DoPasteNeeded(object sender)
		{
			if (null != PasteNeeded)
			{
				PasteNeeded(sender, EventArgs.Empty);
			}
		}
		public static void DoEditAvailabilityChange(object sender, EditAvailabilityEventArgs args)
		{
			if (null != EditAvailabilityChange)
			{
				EditAvailabilityChange(sender, args);
			}
		}



		public static void RegisterControl(Control control)
		{
			// The argument is stored before the null check, so a null is kept in the list and only
			// the focus hook-up is skipped.
			listeners.Add(control);

			if (null != control)
			{
				RegisterControlImpl(control);
			}

		}

		/// <summary>
		/// Recurses through the Controls collection at call time, so children added after
		/// registration are not hooked.
		/// </summary>
		private static void RegisterControlImpl(Control control)
		{
			control.GotFocus += new EventHandler(control_GotFocus);
			control.LostFocus += new EventHandler(control_LostFocus);

			foreach (Control c in control.Controls)
			{
				RegisterControlImpl(c);
			}

		}

		static void control_LostFocus(object sender, EventArgs e)
		{
			dirty = true;
		}

		static void control_GotFocus(object sender, EventArgs e)
		{
			dirty = true;
		}


		public static void DeregisterControl(Control control)
		{
			listeners.Remove(control);

			if (null != control)
			{
				DeregisterControlImpl(control);
			}

		}

		/// <summary>
		/// Removing with new delegate instances works because delegates to the same static method
		/// compare equal.
		/// </summary>
		public static void DeregisterControlImpl(Control control)
		{
			control.GotFocus -= new EventHandler(control_GotFocus);
			control.LostFocus -= new EventHandler(control_LostFocus);

			foreach (Control c in control.Controls)
			{
				DeregisterControlImpl(c);
			}
		}

		static void Application_Idle(object sender, EventArgs e)
		{

			// Each idle raise while the flag is still set starts another timer, so several can be
			// pending before the first tick clears the flag.
			if (dirty)
			{
				Timer timer = new Timer();
				timer.Interval = 1;	//delay till a tick
				timer.Tick += new EventHandler(timer_Tick);
				timer.Start();
			}
		}

		static void timer_Tick(object sender, EventArgs e)
		{
			// The sender is the timer created in Application_Idle; it is stopped and disposed on
			// its first tick, so each timer fires once.
			Timer timer = (Timer)sender;
			timer.Stop();
			timer.Dispose();

			if (dirty)
			{
				dirty = false;
			}

		}


	}

	public class EditAvailabilityEventArgs : System.EventArgs
	{
		private bool cut;
		public bool Cut
		{
			get
			{
				return cut;
			}
			set
			{
				cut = value;
			}
		}

		private bool delete;

		public bool Delete
		{
			get
			{
				return delete;
			}
			set
			{
				delete = value;
			}
		}

		private bool copy;

		public bool Copy
		{
			get
			{
				return copy;
			}
			set
			{
				copy = value;
			}
		}

		private bool paste;

		public bool Paste
		{
			get
			{
				return paste;
			}
			set
			{
				paste = value;
			}
		}

		public EditAvailabilityEventArgs():this(false,false,false,false)
		{
		}

		/// <summary>
		/// Parameters come in the order cut, copy, paste, delete, which differs from the order of
		/// the assignments below.
		/// </summary>
		public EditAvailabilityEventArgs(bool tocut, bool tocopy, bool topaste, bool todelete)
		{
			cut = tocut;
			paste = topaste;
			copy = tocopy;
			delete = todelete;
		}

	}
}
