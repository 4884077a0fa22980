namespace VALRELIO.Workflow.Common.Actions {
	/// <summary>
	/// A handler that a listener invokes when its action happens.
	/// </summary>
	public interface IHandler {
	}
}
