using System;
using System.Xml.Serialization;

namespace VALRELIO.Workflow.Common.Config {
	[XmlTypeAttribute("handler")]
	public class HandlerConfig {
		/// <summary>
		/// Java handler class name.
		/// </summary>
		[XmlAttribute("class")]
		public String Class { get; set; }
	}

	/// <summary>
	/// When is stored as given; the pre and post values in its summary are not checked. Handlers
	/// stays null when the handlers element is absent.
	/// </summary>
	[XmlTypeAttribute("listener")]
	public class ListenerConfig {
		private HandlerConfig[] handlers;

		/// <summary>
		/// The listening action name.
		/// </summary>
		[XmlAttribute("action")]
		public String Action { get; set; }

		/// <summary>
		/// The moment that the handlers should be invoked.
		/// pre   : Before the action happen.
		/// post  : After the action finished.
		/// </summary>
		[XmlAttribute("when")]
		public String When { get; set; }

		/// <summary>
		/// The action handlers of listener.
		/// </summary>
		[XmlArrayAttribute("handlers")]
		[XmlArrayItemAttribute("handler")]
		public HandlerConfig[] Handlers {
			get { return handlers; }
			set { handlers = value; }
		}
	}
}
