/*
 * Shows three chained category drop-downs joined by "and" labels in a panel, and keeps the cases
 * from the shared CaseModel whose classes carry every chosen category. The constructor must run in
 * this order: create the controls, lay them out, restore the saved selections, then build the
 * first result. A choice at one level is stored in the model. It refills the next level with
 * CaseModel.FilterCategories of the levels above, clears the levels below, rebuilds Cases and
 * raises Filtered. Because the choices are kept in the shared model, a new CaseFilter comes up
 * with the last selections already in place.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;

namespace UITestingFramework {
	public class CaseFilter  {
		/// <summary>
		/// Result of the last Filter call. Each call makes a new collection instead of clearing
		/// this one, so a reference taken earlier keeps the old result.
		/// </summary>
		private CaseCollection _Cases;
		private Panel _ParentPanel;
		private ComboBox _Categories1;
		private ComboBox _Categories2;
		private ComboBox _Categories3;
		private Label _AndLabel1;
		private Label _AndLabel2;
		/// <summary>
		/// True while code rather than the user changes items or selections. All three handlers do
		/// nothing while it is set, so those changes are neither stored in the model nor
		/// refiltered.
		/// </summary>
		private bool _InitializingCategories;
		private CaseFilterFilteredDelegate _FilteredDelegate;

		public CaseFilter(Panel aParentPanel) {
			_ParentPanel = aParentPanel;

			CreateControls();
			PositionControls();
			InitializeCategories();
			// Builds the first result without raising Filtered, so the owner reads Cases directly
			// after construction.
			Filter();
		}

		private void CreateControls() {
			// Category 1
			_Categories1 = new ComboBox();
			_Categories1.Parent = _ParentPanel;
			_Categories1.DropDownStyle = ComboBoxStyle.DropDownList;
			_Categories1.MaxDropDownItems = 75;
			_Categories1.SelectedIndexChanged += new EventHandler(Categories1SelectedIndexChangedHandler);

			// "AND"
			_AndLabel1 = new Label();
			_AndLabel1.Parent = _ParentPanel;
			_AndLabel1.Text = "and";
			_AndLabel1.Font = new Font("Tahoma", 7);
			_AndLabel1.AutoSize = true;

			// Category 2
			_Categories2 = new ComboBox();
			_Categories2.Parent = _ParentPanel;
			_Categories2.DropDownStyle = ComboBoxStyle.DropDownList;
			_Categories2.MaxDropDownItems = 75;
			_Categories2.SelectedIndexChanged += new EventHandler(Categories2SelectedIndexChangedHandler);

			// "AND"
			_AndLabel2 = new Label();
			_AndLabel2.Parent = _ParentPanel;
			_AndLabel2.Text = "and";
			_AndLabel2.Font = new Font("Tahoma", 7);
			_AndLabel2.AutoSize = true;

			// Category 3
			_Categories3 = new ComboBox();
			_Categories3.Parent = _ParentPanel;
			_Categories3.DropDownStyle = ComboBoxStyle.DropDownList;
			_Categories3.MaxDropDownItems = 75;
			_Categories3.SelectedIndexChanged += new EventHandler(Categories3SelectedIndexChangedHandler);
		}

		private void PositionControls() {
			// Category 1
			_Categories1.Left = 2;
			_Categories1.Top = 2;
			_Categories1.Width = 125;

			// "AND" 1
			_AndLabel1.Left = _Categories1.Right + 1;
			_AndLabel1.Top = 8;

			// Category 2
			_Categories2.Top = _Categories1.Top;
			_Categories2.Left = _AndLabel1.Right + 1;
			_Categories2.Width = 125;

			// "AND" 2
			_AndLabel2.Left = _Categories2.Right + 1;
			_AndLabel2.Top = 8;

			// Category 3
			_Categories3.Top = _Categories2.Top;
			_Categories3.Left = _AndLabel2.Right + 1;
			_Categories3.Width = 125;

			// Shrinks the panel to fit the row of boxes plus an 8-pixel margin.
			_ParentPanel.Height = _Categories3.Bottom + 8;
		}

		private void Filter() {

			_Cases = new CaseCollection();

			// Level 1 is always read. Levels 2 and 3 count only when enabled and selected, so
			// stale items in a disabled box are ignored.
			Attribute category1 = FindAttribute((string)_Categories1.SelectedItem);
			Attribute category2 = null;
			Attribute category3 = null;

			if (_Categories2.Enabled && _Categories2.SelectedIndex != -1) {
				category2 = FindAttribute((string)_Categories2.SelectedItem);
			}

			if (_Categories3.Enabled && _Categories3.SelectedIndex != -1) {
				category3 = FindAttribute((string)_Categories3.SelectedItem);
			}

			Attribute[] attributes;
			foreach (Case aCase in CaseFoundation.CaseModel.Cases) {
				// Passing false means only attributes declared on the case's own class are read,
				// not inherited ones.
				attributes = Attribute.GetCustomAttributes(aCase.GetType(), false);

				// "All" admits every case, whatever levels 2 and 3 hold.
				if (category1 is AllAttribute) {
					_Cases.Add(aCase);
				}
				else if (category1 is FailedAttribute && aCase.Status == CaseStatus.Failed) {
						_Cases.Add(aCase);
				}
				else if (category2 == null) {
					// Array.IndexOf matches by Equals, which for attributes compares type and
					// field values, so the model's instance matches the one read from the class.
					// Example: X at level 1 and Y at level 2, with level 3 empty, needs both X and
					// Y on the class.
					if (Array.IndexOf(attributes, category1) != -1) {
						_Cases.Add(aCase);
					}
				}
				else if (category3 == null) {
					if (Array.IndexOf(attributes, category1) != -1 && Array.IndexOf(attributes, category2) != -1) {
						_Cases.Add(aCase);
					}
				}
				else {
					if (Array.IndexOf(attributes, category1) != -1 && Array.IndexOf(attributes, category2) != -1 && Array.IndexOf(attributes, category3) != -1) {
						_Cases.Add(aCase);
					}
				}
			}
		}

		private Attribute FindAttribute(string aAttributeName) {
			// Reverses the AttributeToText conversion that PopulateCategory uses, turning the
			// displayed text back into the key of CaseCategories.
			string name = CaseModel.TextToAttribute(aAttributeName);
			return CaseFoundation.CaseModel.CaseCategories[name];
		}

		private void InitializeCategories() {
			_InitializingCategories = true;

			try {
				_Categories1.Enabled = true;
				_Categories2.Enabled = false;
				_Categories3.Enabled = false;

				AttributeCollection categories2 = null;
				AttributeCollection categories3 = null;

				PopulateCategory(_Categories1, CaseFoundation.CaseModel.CaseCategories);

				if (CaseFoundation.CaseModel.Category1 != null) {
					// This index is also the combo index, because PopulateCategory adds items in
					// the collection's order.
					_Categories1.SelectedIndex = CaseFoundation.CaseModel.CaseCategories.IndexOf(CaseFoundation.CaseModel.Category1.GetType().Name);

					_Categories2.Enabled = true;
					categories2 = CaseFoundation.CaseModel.FilterCategories(CaseFoundation.CaseModel.Category1);
					PopulateCategory(_Categories2, categories2);
				}

				if (CaseFoundation.CaseModel.Category2 != null) {
					// Relies on a restored Category1, because categories2 is only built in that
					// branch.
					_Categories2.SelectedIndex = categories2.IndexOf(CaseFoundation.CaseModel.Category2.GetType().Name);

					_Categories3.Enabled = true;
					categories3 = CaseFoundation.CaseModel.FilterCategories(CaseFoundation.CaseModel.Category1, CaseFoundation.CaseModel.Category2);
					PopulateCategory(_Categories3, categories3);
				}

				if (CaseFoundation.CaseModel.Category3 != null) {
					_Categories3.SelectedIndex = categories3.IndexOf(CaseFoundation.CaseModel.Category3.GetType().Name);
				}
			}
			finally {
				// Clears the flag even if restoring throws, so later user changes still reach the
				// handlers.
				_InitializingCategories = false;
			}
		}

		private void PopulateCategory(ComboBox aComboBox, AttributeCollection aAttributes) {
			aComboBox.Items.Clear();

			foreach (Attribute attribute in aAttributes) {
				// Items hold display text, not attributes, so every lookup goes through
				// FindAttribute.
				aComboBox.Items.Add(CaseModel.AttributeToText(attribute));
			}
		}

		private void Categories1SelectedIndexChangedHandler(object aSender, EventArgs ea) {
			if (!_InitializingCategories) {
				Attribute category1 = FindAttribute((string)_Categories1.SelectedItem);
				// Stored in the shared model so a later CaseFilter can restore it.
				CaseFoundation.CaseModel.Category1 = category1;

				_Categories2.Enabled = true;
				_Categories3.Enabled = false;

				// The flag keeps the level 2 and 3 handlers from storing the emptied selections.
				_InitializingCategories = true;
				// Level 2 offers only categories compatible with the new level 1 choice, and level
				// 3 stays empty until level 2 is chosen.
				PopulateCategory(_Categories2, CaseFoundation.CaseModel.FilterCategories(category1));

				_Categories3.Items.Clear();

				_Categories2.SelectedIndex = -1;
				_Categories3.SelectedIndex = -1;
				_InitializingCategories = false;
				Filter();
				TriggerFiltered();
			}
		}

		private void Categories2SelectedIndexChangedHandler(object aSender, EventArgs ea) {
			if (!_InitializingCategories) {
				// Level 1 is read back from its combo rather than the model, because both name the
				// same choice here.
				Attribute category1 = FindAttribute((string)_Categories1.SelectedItem);
				Attribute category2 = FindAttribute((string)_Categories2.SelectedItem);
				CaseFoundation.CaseModel.Category2 = category2;

				_Categories3.Enabled = true;
				_InitializingCategories = true;
				// Level 3 offers only categories compatible with both levels above.
				PopulateCategory(_Categories3, CaseFoundation.CaseModel.FilterCategories(category1, category2));

				_Categories3.SelectedIndex = -1;
				_InitializingCategories = false;
				Filter();
				TriggerFiltered();
			}
		}

		private void Categories3SelectedIndexChangedHandler(object aSender, EventArgs ea) {
			if (!_InitializingCategories) {
				Attribute category3 = FindAttribute((string)_Categories3.SelectedItem);
				// The last level has nothing below it to refill, so the handler only stores the
				// choice and refilters.
				CaseFoundation.CaseModel.Category3 = category3;
				Filter();
				TriggerFiltered();
			}
		}

		public CaseCollection Cases {
			get { return _Cases; }
		}

		private void TriggerFiltered() {
			if (_FilteredDelegate != null) {
				_FilteredDelegate();
			}
		}

		/// <summary>
		/// Subscribers are called only after a user changes a category, never for the constructor's
		/// first Filter.
		/// </summary>
		public event CaseFilterFilteredDelegate Filtered {
			add {
				_FilteredDelegate = (CaseFilterFilteredDelegate)Delegator.Add(_FilteredDelegate, value);
			}

			remove {
				_FilteredDelegate = (CaseFilterFilteredDelegate)Delegator.Remove(_FilteredDelegate, value);
			}
		}
	}
}
