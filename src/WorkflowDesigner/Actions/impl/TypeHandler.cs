using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Common.Actions {

	/// <summary>
	/// This implementation is used as a java class handler.
	/// </summary>
	public class TypeHandler : ValueChangedNotifier, IHandler {
		/// <inheritDoc/>
		public string Class { get; set; }
	}
}
