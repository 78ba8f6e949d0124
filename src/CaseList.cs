/*
 * Opens a window on the right of the screen with the category filter on top and the filtered cases
 * listed below. The constructor initializes the shared CaseModel before CaseFilter is created,
 * because the filter reads categories and cases from it. Selecting a row makes that case active:
 * its events are forwarded through this class's own events, and the case runs. The context menu
 * generates masters or verifies one case or a run of cases, saving the model after each case. The
 * list rows, their icon mappers and the filter's Cases are rebuilt together, so row index i always
 * refers to case i.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Channels;

namespace UITestingFramework {
	public class CaseList {
		private const string DefaultFormText = "{0} - Testing Framework [Cases]";
		
		private Form _Form;
		private ListView _ListView;
		private ImageList _StateImages;
		private ContextMenu _ContextMenu;
		private CaseIconMapperCollection _IconMappers;
		private Panel _CaseFilterPanel;
		private CaseFilter _CaseFilter;

		private Case _ActiveCase;

		/// <summary>
		/// Set during menu-driven generation or verification, which selects rows from code. The
		/// selection handler then switches cases without running them.
		/// </summary>
		private bool _GeneratingMasters;
		private bool _Verifying;

		private CaseSetupDelegate _CaseSetupDelegate;
		private CaseCompletedDelegate _CaseCompletedDelegate;
		private CaseVerifiedDelegate _CaseVerifiedDelegate;
		private CaseClosedDelegate _CaseClosedDelegate;

		public CaseList(string aCasesAssemblyName, string aMasterPath) {

			CreateForm();
			CreateControls();

			// Must come before the CaseFilter below, which reads categories and cases from the
			// model.
			CaseFoundation.CaseModel.Initialize(new StringCollection(new string[] {aCasesAssemblyName}), aMasterPath);

			_CaseFilter = new CaseFilter(_CaseFilterPanel);
			_CaseFilter.Filtered += new CaseFilterFilteredDelegate(CaseFilterFilteredHandler);

			// The filter raises no Filtered event for its first result, so the list is filled here
			// directly.
			PopulateListView(_CaseFilter.Cases);
			CreateIconMappers();

			_Form.ContextMenu = CreateContextMenu();
			PositionControls();
		}

		private void CreateForm() {
			_Form = new Form();
			_Form.Text = string.Format(DefaultFormText, "no case");

			Size screenSize = SystemInformation.WorkingArea.Size;
			_Form.StartPosition = FormStartPosition.Manual;
			
			// Integer steps give 40% of the working-area width. For example, width 1920 gives
			// (1920/10)*4 = 768 pixels, placed at left 1152 and using the full height.
			int formWidth = (screenSize.Width / 10) * 4;
			_Form.Left = screenSize.Width - formWidth;
			_Form.Top = 0;
			_Form.Width = formWidth;
			_Form.Height = screenSize.Height;
		}

		private void CreateControls() {
			_CaseFilterPanel = new Panel();
			_CaseFilterPanel.Parent = _Form;

			// set up the state images that indicate whether Cases have masters and how they verified
			_StateImages = new ImageList();
			// A row shows the image whose position equals the integer value of its case's status,
			// so this order must follow CaseStatus.
			_StateImages.Images.Add(CaseStatusIcons.NoMaster);
			_StateImages.Images.Add(CaseStatusIcons.NoVerify);
			_StateImages.Images.Add(CaseStatusIcons.Passed);
			_StateImages.Images.Add(CaseStatusIcons.Failed);

			_ListView = new ListView();
			_ListView.Parent = _Form;
			_ListView.MultiSelect = false;
			_ListView.StateImageList = _StateImages;
			_ListView.FullRowSelect = true;
			_ListView.View = View.Details;

			_ListView.Columns.Add("Name", 400, HorizontalAlignment.Left);

			_ListView.HideSelection = false;
			_ListView.SelectedIndexChanged += new EventHandler(CasesListViewSelectionChangeHandler);
		}

		private void CreateIconMappers() {
			// destroy icon mappers
			if (_IconMappers != null) {
				foreach (CaseIconMapper mapper in _IconMappers) {
					mapper.Clear();
				}
			}
			
			// create icon mappers
			_IconMappers = new CaseIconMapperCollection();
			CaseIconMapper iconMapper;
			foreach (ListViewItem item in _ListView.Items) {
				iconMapper = new CaseIconMapper(item);
				_IconMappers.Add(iconMapper);
			}
		}

		private ContextMenu CreateContextMenu() {
			_ContextMenu = new ContextMenu();

			// generate master commands
			_ContextMenu.MenuItems.Add("Generate Master", new EventHandler(ehPopupMenuGenerateMaster));
			_ContextMenu.MenuItems.Add("-");
			_ContextMenu.MenuItems.Add("Verify", new EventHandler(ehPopupMenuVerify));
			_ContextMenu.MenuItems.Add("-");
			_ContextMenu.MenuItems.Add("Generate All Masters", new EventHandler(ehPopupMenuGenerateAllMasters));
			_ContextMenu.MenuItems.Add("-");
			_ContextMenu.MenuItems.Add("Generate All Masters From Here", new EventHandler(ehPopupMenuGenerateAllMastersFromHere));
			_ContextMenu.MenuItems.Add("-");
			_ContextMenu.MenuItems.Add("Verify All", new EventHandler(ehPopupMenuVerifyAll));
			_ContextMenu.MenuItems.Add("-");
			_ContextMenu.MenuItems.Add("Verify All From Here", new EventHandler(ehPopupMenuVerifyAllFromHere));

			return _ContextMenu;
		}

		private void PopulateListView(CaseCollection aCases) {
			_ListView.Items.Clear();

			ListViewItem listViewItem;
			foreach (Case aCase in aCases) {
				listViewItem = new ListViewItem(aCase.FullName);
				listViewItem.StateImageIndex = (int)aCase.Status;
				listViewItem.Tag = aCase;
				_ListView.Items.Add(listViewItem);
			}
		}

		private void PositionControls() {
			// Case Filter
			_CaseFilterPanel.Width = _Form.ClientSize.Width;
			_CaseFilterPanel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

			// ListView Cases
			_ListView.Top = _CaseFilterPanel.Bottom;
			_ListView.Width = _Form.ClientSize.Width;
			_ListView.Height = _Form.ClientSize.Height - _ListView.Top;
			_ListView.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
		}

		private void ActiveCaseSetupHandler(Case aCase) {
			TriggerCaseSetup(aCase);
		}

		private void ActiveCaseCompletedHandler(Case aCase) {
			TriggerCaseCompleted(aCase);
		}

		private void ActiveCaseVerifiedHandler(Case aCase) {
			TriggerCaseVerified(aCase);
		}
		
		private void ActiveCaseClosedHandler(Case aCase) {
			TriggerCaseClosed(aCase);
		}

		private void CasesListViewSelectionChangeHandler(object aSender, EventArgs ea) {
			// Deselect the old Case if necessary
			if (_ActiveCase != null) {
				_ActiveCase.Close();
				_ActiveCase.CaseSetup -= new CaseSetupDelegate(ActiveCaseSetupHandler);
				_ActiveCase.CaseCompleted -= new CaseCompletedDelegate(ActiveCaseCompletedHandler);
				_ActiveCase.CaseVerified -= new CaseVerifiedDelegate(ActiveCaseVerifiedHandler);
				_ActiveCase.CaseClosed -= new CaseClosedDelegate(ActiveCaseClosedHandler);
				_ActiveCase = null;
			}

			if (_ListView.SelectedItems.Count > 0) {
				_ActiveCase = (Case)_ListView.SelectedItems[0].Tag;
				_ActiveCase.CaseSetup += new CaseSetupDelegate(ActiveCaseSetupHandler);
				_ActiveCase.CaseCompleted += new CaseCompletedDelegate(ActiveCaseCompletedHandler);
				_ActiveCase.CaseVerified += new CaseVerifiedDelegate(ActiveCaseVerifiedHandler);
				_ActiveCase.CaseClosed += new CaseClosedDelegate(ActiveCaseClosedHandler);
				_Form.Text = string.Format(DefaultFormText, _ActiveCase.Number + "." + _ActiveCase.Name);

				// Runs the case only when the user picked it. Batch runs select rows from code,
				// and holding Control alone selects a row without running it.
				if (!_GeneratingMasters && !_Verifying && Control.ModifierKeys != Keys.Control) {
					_ActiveCase.Go();
				}
			}
		}

		private void CaseFilterFilteredHandler() {
			// The rows are replaced, so the mappers are rebuilt to follow the new rows.
			PopulateListView(_CaseFilter.Cases);
			CreateIconMappers();
		}

		private void ehPopupMenuGenerateMaster(object aSender, EventArgs ea) {
			if (_ListView.SelectedItems.Count > 0) {
				Case aCase = (Case)_ListView.SelectedItems[0].Tag;
				// The flag is cleared in finally even if generation throws.
				_GeneratingMasters = true;
				try {
					GenerateMaster(aCase);
				}
				finally {
					_GeneratingMasters = false;
				}
			}
		}

		private void ehPopupMenuVerify(object aSender, EventArgs ea) {
			if (_ListView.SelectedItems.Count > 0) {
				Case aCase = (Case)_ListView.SelectedItems[0].Tag;
				_Verifying = true;
				try {
					Verify(aCase);
				}
				finally {
					_Verifying = false;
				}
			}
		}

		private void ehPopupMenuGenerateAllMasters(object aSender, EventArgs ea) {
			GenerateMasters(0);
		}

		private void ehPopupMenuGenerateAllMastersFromHere(object aSender, EventArgs ea) {
			int startingIndex = 0;
			if (_ListView.SelectedIndices.Count > 0) {
				// The row index is used as the case index, which holds because the list and Cases
				// are filled in the same order.
				startingIndex = _ListView.SelectedIndices[0];
			}
			GenerateMasters(startingIndex);
		}

		private void ehPopupMenuVerifyAll(object aSender, EventArgs ea) {
			Verify(0);
		}

		private void ehPopupMenuVerifyAllFromHere(object aSender, EventArgs ea) {
			int startingIndex = 0;
			if (_ListView.SelectedIndices.Count > 0) {
				startingIndex = _ListView.SelectedIndices[0];
			}
			Verify(startingIndex);
		}

		private void Verify(Case aCase) {
			if (aCase.HasMaster) {
				aCase.Verify();
				CaseFoundation.CaseModel.Save();
			}
		}

		private void Verify(int aStartingIndex) {
			// execute all Cases
			_Verifying = true;
			try {
				bool abort = false;
				// The run stops after the first case whose status ends as Failed, leaving that
				// case selected.
				for (int i = aStartingIndex; i < _CaseFilter.Cases.Count && !abort; i++) {
					Case aCase = _CaseFilter.Cases[i];

					_Form.Text = String.Format(DefaultFormText, aCase.Number + "." + aCase.Name);
					// Selecting the row fires the selection handler, and the flag keeps it from
					// running the case. DoEvents lets the list repaint and scroll before the case
					// starts.
					_ListView.Items[i].Selected = true;
					_ListView.EnsureVisible(i);
					Application.DoEvents();

					// Cases that support batch mode have it on only for the length of their
					// verification.
					if (aCase is IBatchMode) {
						((IBatchMode)aCase).BatchMode = true;
					}

					// Cases without a master are skipped, but their status is still checked below.
					Verify(aCase);
				
					if (aCase is IBatchMode) {
						((IBatchMode)aCase).BatchMode = false;
					}

					// The status is read after verification, so the result of this step decides
					// whether the run goes on.
					abort = (aCase.Status == CaseStatus.Failed);
				}
			}
			finally {
				_Verifying = false;
			}
		}

		private void GenerateMaster(Case aCase) {
			// create master for Case
			aCase.GenerateMaster();
			CaseFoundation.CaseModel.Save();
		}

		private void GenerateMasters(int aStartingIndex) {
			// create masters for all Cases
			_GeneratingMasters = true;
			try {
				// Unlike verification, generation has no abort, so it always continues to the end
				// of the list.
				for (int i = aStartingIndex; i < _CaseFilter.Cases.Count; i++) {
					Case aCase = _CaseFilter.Cases[i];

					_ListView.Items[i].Selected = true;
					_ListView.EnsureVisible(i);
					Application.DoEvents();

					_Form.Text = String.Format(DefaultFormText, aCase.Number + "." + aCase.Name);
					GenerateMaster(aCase);
				}
			}
			finally {
				_GeneratingMasters = false;
			}
		}

		public Form Form {
			get { return _Form; }
		}

		private void TriggerCaseSetup(Case aCase) {
			if (_CaseSetupDelegate != null) {
				_CaseSetupDelegate(aCase);
			}
		}

		/// <summary>
		/// This and the events below forward only the active case's events. Subscribers receive
		/// nothing from cases that run during batch operations unless those cases become active.
		/// </summary>
		public event CaseSetupDelegate CaseSetup {
			add {
				_CaseSetupDelegate = (CaseSetupDelegate)Delegator.Add(_CaseSetupDelegate, value);
			}
			remove {
				_CaseSetupDelegate = (CaseSetupDelegate)Delegator.Remove(_CaseSetupDelegate, value);
			}
		}

		private void TriggerCaseCompleted(Case aCase) {
			if (_CaseCompletedDelegate != null) {
				_CaseCompletedDelegate(aCase);
			}
		}

		public event CaseCompletedDelegate CaseCompleted {
			add {
				_CaseCompletedDelegate = (CaseCompletedDelegate)Delegator.Add(_CaseCompletedDelegate, value);
			}
			remove {
				_CaseCompletedDelegate = (CaseCompletedDelegate)Delegator.Remove(_CaseCompletedDelegate, value);
			}
		}

		private void TriggerCaseVerified(Case aCase) {
			if (_CaseVerifiedDelegate != null) {
				_CaseVerifiedDelegate(aCase);
			}
		}

		public event CaseVerifiedDelegate CaseVerified {
			add {
				_CaseVerifiedDelegate = (CaseVerifiedDelegate)Delegator.Add(_CaseVerifiedDelegate, value);
			}
			remove {
				_CaseVerifiedDelegate = (CaseVerifiedDelegate)Delegator.Remove(_CaseVerifiedDelegate, value);
			}
		}

		private void TriggerCaseClosed(Case aCase) {
			if (_CaseClosedDelegate != null) {
				_CaseClosedDelegate(aCase);
			}
		}

		public event CaseClosedDelegate CaseClosed {
			add {
				_CaseClosedDelegate = (CaseClosedDelegate)Delegator.Add(_CaseClosedDelegate, value);
			}
			remove {
				_CaseClosedDelegate = (CaseClosedDelegate)Delegator.Remove(_CaseClosedDelegate, value);
			}
		}
	}
}
