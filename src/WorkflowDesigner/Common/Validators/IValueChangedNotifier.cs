using System;

namespace VALRELIO.Workflow.Common.Validators {
	/// <summary>
	/// An object that passes the PropertyChanged notification of its members up to its owner.
	/// </summary>
	public interface IValueChangedNotifier {
		/// <summary>
		/// Gets a flag indicating whether Notify is enabled or not.
		/// </summary>
		Boolean NotifyEnabled { get; }

		/// <summary>
		/// Fires the PropertyChanged event.
		/// </summary>
		/// <param name="sender">the emitter of the event.</param>
		/// <param name="e">the event.</param>
		void FirePropertyChanged(object sender, PropertyChangedEventArgs e);
	}
}
