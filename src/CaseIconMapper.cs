/*
 * Keeps a list row's state icon matching its case's status. The mapper subscribes on construction
 * and detaches in Clear.
 */
using System.Windows.Forms;

namespace UITestingFramework {
	public class CaseIconMapper {

		private ListViewItem _ListViewItem;

		public CaseIconMapper(ListViewItem aListViewItem) {
			_ListViewItem = aListViewItem;
			// Case reads the row's Tag, so the Tag must already hold the case.
			Case.StatusChanged += new CaseStatusChangedDelegate(CaseStatusChangedHandler);
		}

		private void CaseStatusChangedHandler(Case aCase) {
			_ListViewItem.StateImageIndex = (int)aCase.Status;
		}

		public void Clear() {
			// Removal works with a new delegate because delegates compare equal by target and
			// method.
			Case.StatusChanged -= new CaseStatusChangedDelegate(CaseStatusChangedHandler);
		}

		public Case Case {
			get { return (Case)_ListViewItem.Tag; }
		}
	}
}
