/*
 * Declares two enumerations, each with three values numbered from zero.
 */
namespace UITestingFramework
{
	public enum PersistenceFormat
	{
		Soap,
		Binary,
		PlainText
	}

	public enum MatchEntryStatus
	{
		Pass, Warning, Fail
	}
}
