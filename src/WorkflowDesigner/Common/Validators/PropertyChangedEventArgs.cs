using System;

namespace VALRELIO.Workflow.Common.Validators {
	/// <summary>
	/// The PropertyChanged event: the changed property with its previous and new value.
	/// </summary>
	public class PropertyChangedEventArgs : EventArgs {
		private readonly String propertyName;
		private readonly Object oldValue;
		private readonly Object newValue;

		public PropertyChangedEventArgs(String propertyName, Object oldValue, Object newValue) {
			this.propertyName = propertyName;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		/// <summary>
		/// The changed property name.
		/// </summary>
		public String PropertyName {
			get { return propertyName; }
		}

		/// <summary>
		/// The previous value.
		/// </summary>
		public Object OldValue {
			get { return oldValue; }
		}

		/// <summary>
		/// The new value.
		/// </summary>
		public Object NewValue {
			get { return newValue; }
		}
	}
}
