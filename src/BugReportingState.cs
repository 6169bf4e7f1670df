/// <summary>
/// Steps of bug reporting, from idle through building, showing and submitting.
/// </summary>
public enum BugReportingState {
	Idle,
	CreatingBugReport,
	ShowingForm,
	SubmittingForm
}
