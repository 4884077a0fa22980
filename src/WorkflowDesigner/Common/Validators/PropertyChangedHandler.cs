namespace VALRELIO.Workflow.Common.Validators {
	/// <summary>
	/// The handler of the PropertyChanged event.
	/// </summary>
	/// <param name="sender">the emitter of the event.</param>
	/// <param name="e">the event.</param>
	public delegate void PropertyChangedHandler(object sender, PropertyChangedEventArgs e);
}
