/*
 * Event argument types: HandlableEventArgs adds a settable Handled flag next to the Cancel flag of
 * CancelEventArgs, and the template-querying arguments add a settable TemplateUrl on top of both.
 */
namespace Autodesk.Gis.Publish
{
	public class HandlableEventArgs : System.ComponentModel.CancelEventArgs
	{
		private bool mHandled;

		public bool Handled
		{
			get
			{
				return this.mHandled;
			}
			set
			{
				this.mHandled = value;
			}
		}

		public HandlableEventArgs()
		{
		}
	}

	public class ApplicationDefinitionTemplateQueryingEventArgs : HandlableEventArgs
	{
		private string mTemplateUrl;

		public string TemplateUrl
		{
			get
			{
				return this.mTemplateUrl;
			}
			set
			{
				this.mTemplateUrl = value;
			}
		}

		public ApplicationDefinitionTemplateQueryingEventArgs()
		{
		}
	}
}
