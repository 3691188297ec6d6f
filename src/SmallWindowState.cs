/// <summary>
/// Names two states of a small window, Alert and Reminder.
/// </summary>
public enum SmallWindowState
{
	Alert,
	Reminder
}
