/*
 * Holds the single CaseModel, created by the static constructor and shared by all callers.
 */
namespace UITestingFramework {
	public sealed class CaseFoundation {
		static private CaseModel _CaseModel;

		private CaseFoundation() {
		}

		static CaseFoundation() {
			_CaseModel = new CaseModel();
		}

		static public CaseModel CaseModel {
			get { return _CaseModel; }
		}
	}
}
