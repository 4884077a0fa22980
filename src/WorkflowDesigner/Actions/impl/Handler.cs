using VALRELIO.Workflow.Common.Validators;

namespace VALRELIO.Workflow.Common.Actions {
	/// <summary>
	/// Handler base class 
	/// </summary>
	public class Handler : ValueChangedNotifier, IHandler {
	}
}
