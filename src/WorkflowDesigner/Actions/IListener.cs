using System;
using System.Collections.Generic;

using VALRELIO.Workflow.Common.Config;

namespace VALRELIO.Workflow.Common.Actions {
	/// <summary>
	/// A listener of an action: its handlers are invoked before or after the action.
	/// </summary>
	public interface IListener {
		/// <summary>
		/// The listening action name.
		/// </summary>
		String Action { get; set; }

		/// <summary>
		/// The moment that the handlers should be invoked.
		/// </summary>
		String When { get; set; }

		/// <summary>
		/// Adds a handler to the listener.
		/// </summary>
		/// <param name="handler">the handler.</param>
		void AddHandler(IHandler handler);

		/// <summary>
		/// The action handlers of listener.
		/// </summary>
		List<IHandler> Handlers { get; }

		/// <summary>
		/// Loads the action, the moment and the handlers from a listener config.
		/// </summary>
		/// <param name="config">the listener config.</param>
		void LoadFromConfig(ListenerConfig config);
	}
}
