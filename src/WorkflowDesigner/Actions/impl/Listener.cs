/*
 * Holds one listener's action name, timing string and handler list. LoadFromConfig copies Action
 * and When from a ListenerConfig, then appends one TypeHandler per configured handler, carrying
 * over only its Class.
 */
using System;
using System.Collections.Generic;

using VALRELIO.Workflow.Common.Validators;
using VALRELIO.Workflow.Common.Config;

namespace VALRELIO.Workflow.Common.Actions {
	public class Listener : ValueChangedNotifier, IListener {
		private String _action;
		private String _when;
		private readonly List<IHandler> _handlers = new List<IHandler>();

		/// <inheritDoc/>
		public String Action {
			get { return _action; }
			set { _action = value; }
		}

		/// <inheritDoc/>
		public String When {
			get { return _when; }
			set { _when = value; }
		}

		/// <inheritDoc/>
		public void AddHandler(IHandler handler) {
			_handlers.Add(handler);
		}

		/// <inheritDoc/>
		public List<IHandler> Handlers {
			get { return _handlers; }
		}

		/// <inheritDoc/>
		public void LoadFromConfig(ListenerConfig config) {
			Action = config.Action;
			When = config.When;

			// Appends without clearing, so reloading duplicates handlers; a null config.Handlers
			// throws NullReferenceException.
			for (int i = 0; i < config.Handlers.Length; i++) {
				TypeHandler td = new TypeHandler();
				td.Class = config.Handlers[i].Class;
				Handlers.Add(td);
			}
		}
	}
}
