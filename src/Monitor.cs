/*
 * Builds a window over the left half of the working area. It shows a case's event log, its match
 * log, and live and master colour samples side by side. CaseSetup clears the event log and
 * subscribes to a case's log so that added and changed entries appear as they happen. ShowCase
 * binds the match log and unsubscribes, and CloseCase clears the list and unsubscribes. Match log
 * rows are owner-drawn with a tint for each status, and selecting a row loads colours into the two
 * viewers. Closing the form calls ShutDown on the supplied IShutDown.
 */
namespace UITestingFramework {
  #region using directives
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  #endregion

  public class Monitor {
    #region Private constants
    /// <summary>
    /// The placeholder shows "none" at first and Number.Name once ShowCase runs.
    /// </summary>
    private const string DefaultFormText = "{0} - Testing Framework [Monitor]";
    #endregion
    #region Private members
    private Form _Form;
    private ListBox _EventLogListBox;
    private ListBox _MatchLogListBox;
    /// <summary>
    /// The draw handler reads entries from this case by row index, so it must be the case whose
    /// Entries are bound.
    /// </summary>
    private Case _ActiveCase;
    private SampleViewer _CaseSampleViewer;
    private SampleViewer _MasterSampleViewer;
    /// <summary>
    /// True while ShowCase rebinds the list, so the selection events that rebinding raises do not
    /// load sample colours.
    /// </summary>
    private bool _ShowingCase;
    private Label _EventLogLabel;
    private Label _MatchLogLabel;
    private Label _LiveSampleLabel;
    private Label _MasterSampleLabel;
    private IShutDown _IShutDown;
    #endregion

    #region Constructor
    public Monitor(IShutDown aIShutDown) {
      _IShutDown = aIShutDown;
      _Form = new Form();
      _Form.Closed += new System.EventHandler(FormClosedHandler);
      _Form.Text = string.Format(DefaultFormText, "none");
      // A manual start position is needed for Left and Top to be used when the form opens. The
      // form takes the full height and half the width of the working area.
      Size lScreenSize = SystemInformation.WorkingArea.Size;
      _Form.StartPosition = FormStartPosition.Manual;
      _Form.Left = 0;
      _Form.Top = 0;
      _Form.Width = lScreenSize.Width / 2;
      _Form.Height = lScreenSize.Height;
      // The controls must exist before PositionControls runs, because it reads their sizes and
      // bottoms.
      CreateControls();
      PositionControls();
    }
        #endregion

    #region Create Controls
    private void CreateControls() {
      _EventLogLabel = new Label();
      _EventLogLabel.Parent = _Form;
      _EventLogLabel.Font = new Font("Tahoma", 8);
      _EventLogLabel.Text = "Event Log";
      _EventLogLabel.ForeColor = SystemColors.ControlDarkDark;
      _EventLogListBox = new ListBox();
      _EventLogListBox.HorizontalScrollbar = true;
      _EventLogListBox.Parent = _Form;
      _EventLogListBox.BorderStyle = BorderStyle.None;
      _MatchLogLabel = new Label();
      _MatchLogLabel.Parent = _Form;
      _MatchLogLabel.Font = new Font("Tahoma", 8);
      _MatchLogLabel.Text = "Match Log";
      _MatchLogLabel.ForeColor = SystemColors.ControlDarkDark;
      _MatchLogListBox = new ListBox();
      _MatchLogListBox.HorizontalScrollbar = true;
      _MatchLogListBox.Parent = _Form;
      _MatchLogListBox.BackColor = Color.White;
      _MatchLogListBox.BorderStyle = BorderStyle.None;
      // OwnerDrawFixed means MatchLogListBoxDrawItemHandler paints every row.
      _MatchLogListBox.DrawMode = DrawMode.OwnerDrawFixed;
      _MatchLogListBox.DrawItem += new DrawItemEventHandler(MatchLogListBoxDrawItemHandler);
      _MatchLogListBox.SelectedIndexChanged += new EventHandler(MatchLogListBoxSelectedIndexChangedHandler);
      _LiveSampleLabel = new Label();
      _LiveSampleLabel.Parent = _Form;
      _LiveSampleLabel.Font = new Font("Tahoma", 8);
      _LiveSampleLabel.Text = "Live Sample";
      _LiveSampleLabel.ForeColor = SystemColors.ControlDarkDark;
      _LiveSampleLabel.AutoSize = true;
      _CaseSampleViewer = new SampleViewer();
      _CaseSampleViewer.Parent = _Form;
      _CaseSampleViewer.Visible = true;
      _MasterSampleLabel = new Label();
      _MasterSampleLabel.Parent = _Form;
      _MasterSampleLabel.Font = new Font("Tahoma", 8);
      _MasterSampleLabel.Text = "Master Sample";
      _MasterSampleLabel.ForeColor = SystemColors.ControlDarkDark;
      _MasterSampleLabel.AutoSize = true;
      _MasterSampleViewer = new SampleViewer();
      _MasterSampleViewer.Parent = _Form;
      _MasterSampleViewer.Visible = true;
    }
    #endregion

    #region Position Controls
    /// <summary>
    /// The layout is computed once from the first client size, and anchors handle later resizing.
    /// From the top come the event log label, the event log at 195 pixels high, the match log label
    /// and the match log. Two 200-pixel-high viewers, each half the width, sit at the bottom under
    /// their labels.
    /// </summary>
    private void PositionControls() {            
      _EventLogLabel.Left = 4;
      _EventLogLabel.Top = 4;
      _EventLogListBox.Top = _EventLogLabel.Bottom;
      _EventLogListBox.Width = _Form.ClientSize.Width;
      _EventLogListBox.Height = 195;
      _EventLogListBox.Anchor = AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Left;
      _MatchLogLabel.Left = 4;
      _MatchLogLabel.Top = _EventLogListBox.Bottom + 4;
      _MatchLogListBox.Top = _MatchLogLabel.Bottom;
      _MatchLogListBox.Width = _Form.ClientSize.Width;
      // Example: a client height of 1000, a label bottom of 225 and a live label height of 23 give
      // 1000 - 195 - 225 - 23 - 4 = 553. The list then ends at 778, beside the Live Sample label
      // top of 1000 - 200 - 23 = 777.
      _MatchLogListBox.Height = _Form.ClientSize.Height - 195 - _MatchLogLabel.Bottom - _LiveSampleLabel.Height - 4;
      _MatchLogListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right | AnchorStyles.Left;
      _CaseSampleViewer.Top = _Form.ClientSize.Height - 200;
      _CaseSampleViewer.Size = new Size(_Form.ClientSize.Width / 2, 200);
      // Anchoring to bottom and left keeps each viewer's first width, so widening the form does
      // not stretch them.
      _CaseSampleViewer.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      _MasterSampleViewer.Left = _CaseSampleViewer.Right;
      _MasterSampleViewer.Top = _CaseSampleViewer.Top;
      _MasterSampleViewer.Size = new Size(_Form.ClientSize.Width / 2, 200);
      _MasterSampleViewer.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      _LiveSampleLabel.Left = 4;
      _LiveSampleLabel.Top = _CaseSampleViewer.Top - _LiveSampleLabel.Height;
      _LiveSampleLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      _MasterSampleLabel.Left = _MasterSampleViewer.Left + 4;
      _MasterSampleLabel.Top = _LiveSampleLabel.Top;
      _MasterSampleLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
    }
    #endregion

    #region Draw routines
    /// <summary>
    /// Index is -1 when the list is empty. Each row is painted white, then tinted green, red or
    /// yellow at alpha 64 for pass, fail or any other status, with an extra faint navy layer when
    /// highlighted. Text is indented 10 pixels per Indent level, so Indent 2 moves it 20 pixels.
    /// The selected row gets a dark green frame one pixel inside its bounds.
    /// </summary>
    private void MatchLogListBoxDrawItemHandler(object aSender, DrawItemEventArgs ea) {
      if (_ActiveCase != null && _ActiveCase.MatchLog != null && ea.Index != -1) {
        Graphics lGraphics = ea.Graphics;
        MatchEntry lEntry = _ActiveCase.MatchLog.Entries[ea.Index];
        Rectangle lBounds = ea.Bounds;
        Brush lStatusBrush;
        if (lEntry.Status == MatchEntryStatus.Pass) {
          lStatusBrush = new SolidBrush(Color.FromArgb(64, Color.Lime));
        } else if (lEntry.Status == MatchEntryStatus.Fail) {
          lStatusBrush = new SolidBrush(Color.FromArgb(64, Color.Crimson));
        } else {
          lStatusBrush = new SolidBrush(Color.FromArgb(64, Color.Yellow));
        }
        Font lFont = new Font("Tahoma", 8);
        lGraphics.FillRectangle(Brushes.White, lBounds);
        lGraphics.FillRectangle(lStatusBrush, lBounds);
        lStatusBrush.Dispose();
        if (lEntry.Highlight) {
          lStatusBrush = new SolidBrush(Color.FromArgb(24, Color.Navy));
          lGraphics.FillRectangle(lStatusBrush, lBounds);
          lStatusBrush.Dispose();
        }
        Rectangle lTextBounds = lBounds;
        lTextBounds.Offset(10 * lEntry.Indent, 0);
        lGraphics.DrawString(lEntry.Summary, lFont, Brushes.Black, lTextBounds);
        lFont.Dispose();
        if (ea.Index == _MatchLogListBox.SelectedIndex) {
          lGraphics.DrawRectangle(Pens.DarkGreen, lBounds.Left, lBounds.Top, lBounds.Width - 1, lBounds.Height - 1);
        }
      }
    }
    #endregion

    #region Events
    private void FormClosedHandler(object aSender, EventArgs ea) {
      _IShutDown.ShutDown();
    }

    /// <summary>
    /// Clears both viewers and labels first, then fills them from the selected entry unless
    /// ShowCase is rebinding. Start and Complete entries give colours from Object1 and Object2 and
    /// a name from Object1. Other entries need an IColorCollection Owner; colours then come only
    /// from a ValueEntry, and the name from the Owner. Object2 is cast unchecked whenever Object1
    /// qualifies. The form refresh repaints the viewers with the new colours.
    /// </summary>
    private void MatchLogListBoxSelectedIndexChangedHandler(object aSender, EventArgs ea) {
      _CaseSampleViewer.Colors = null;
      _MasterSampleViewer.Colors = null;
      _LiveSampleLabel.Text = "Live Sample";
      _MasterSampleLabel.Text = "Master Sample";
      if (!_ShowingCase) {
        MatchEntry lEntry = (MatchEntry)_MatchLogListBox.SelectedItem;
        if (lEntry != null) {
          string lName = string.Empty;
          if (lEntry is StartEntry) {
            StartEntry lStartEntry = (StartEntry)lEntry;
            if (lStartEntry.Object1 is IColorCollection) {
              _CaseSampleViewer.Colors = ((IColorCollection)lStartEntry.Object1).Colors;
              _MasterSampleViewer.Colors = ((IColorCollection)lStartEntry.Object2).Colors;
            }
            if (lStartEntry.Object1 is IControlTypeName) {
              lName = ((IControlTypeName)lStartEntry.Object1).Name;
            }
          } else if (lEntry is CompleteEntry) {
            CompleteEntry lCompleteEntry = (CompleteEntry)lEntry;
            if (lCompleteEntry.Object1 is IColorCollection) {
              _CaseSampleViewer.Colors = ((IColorCollection)lCompleteEntry.Object1).Colors;
              _MasterSampleViewer.Colors = ((IColorCollection)lCompleteEntry.Object2).Colors;
            }
            if (lCompleteEntry.Object1 is IControlTypeName) {
              lName = ((IControlTypeName)lCompleteEntry.Object1).Name;
            }
          } else if (lEntry.Owner is IColorCollection) {
            if (lEntry is ValueEntry) {
              ValueEntry lValueEntry = (ValueEntry)lEntry;
              _CaseSampleViewer.Colors = ((IColorCollection)lValueEntry.Object1).Colors;
              _MasterSampleViewer.Colors = ((IColorCollection)lValueEntry.Object2).Colors;
            }
            if (lEntry.Owner is IControlTypeName) {
              lName = ((IControlTypeName)lEntry.Owner).Name;
            }
          }
          // The name is added only when one was found, giving "Live Sample [name]".
          if (lName != string.Empty) {
            _LiveSampleLabel.Text = string.Format("Live Sample [{0}]", lName);
            _MasterSampleLabel.Text = string.Format("Master Sample [{0}]", lName);
          }
          _Form.Refresh();
        }
      }
    }

    /// <summary>
    /// Replaces the item in place using the log's own index. This matches the list position when
    /// the log is empty at CaseSetup, since the list is cleared there and afterwards only appended
    /// to.
    /// </summary>
    private void CaseEventLogEntryChangedHandler(CaseEventLogEntry aEntry, int aIndex) {
      _EventLogListBox.Items[aIndex] = aEntry;
      _EventLogListBox.Refresh();
    }
    
    private void CaseEventLogEntryAddedHandler(CaseEventLogEntry aEntry) {
      _EventLogListBox.Items.Add(aEntry);
      _EventLogListBox.Refresh();
    }

    #endregion

    #region Public methods
    /// <summary>
    /// Must be followed by ShowCase or CloseCase, which remove these handlers. A second CaseSetup
    /// for the same case in between would add them twice and list each entry twice.
    /// </summary>
    public void CaseSetup(Case aCase) {
      _EventLogListBox.Items.Clear();
      if (aCase is ICaseEventLog) {
        CaseEventLog lCaseEventLog = ((ICaseEventLog)aCase).EventLog;
        lCaseEventLog.EntryAdded += new CaseEventLogEntryAddedDelegate(CaseEventLogEntryAddedHandler);
        lCaseEventLog.EntryChanged += new CaseEventLogEntryChangedDelegate(CaseEventLogEntryChangedHandler);
      }
    }

    public void ShowCase(Case aCase) {
      _ActiveCase = aCase;
      _Form.Text = string.Format(DefaultFormText, _ActiveCase.Number + "." + _ActiveCase.Name);
      // An empty match log is unbound, with DataSource set to null, so no rows are drawn.
      if (_ActiveCase.MatchLog.Entries.Count > 0) {
        _MatchLogListBox.BeginUpdate();
        _ShowingCase = true;
        _MatchLogListBox.DataSource = _ActiveCase.MatchLog.Entries;
        // Binding selects the first row by default; -1 clears that so no row starts framed.
        _MatchLogListBox.SelectedIndex = -1;
        _ShowingCase = false;
        _MatchLogListBox.EndUpdate();
      } else {
        _MatchLogListBox.BeginUpdate();
        _MatchLogListBox.DataSource = null;
        _MatchLogListBox.EndUpdate();
      }
      if (aCase is ICaseEventLog) {
        CaseEventLog lCaseEventLog = ((ICaseEventLog)aCase).EventLog;
        // Removing with a new delegate works because delegates compare equal by target and method.
        lCaseEventLog.EntryAdded -= new CaseEventLogEntryAddedDelegate(CaseEventLogEntryAddedHandler);
        lCaseEventLog.EntryChanged -= new CaseEventLogEntryChangedDelegate(CaseEventLogEntryChangedHandler);
      }
    }
    
    /// <summary>
    /// The list is unbound before _ActiveCase is cleared, so no rows remain to be drawn for a
    /// missing case.
    /// </summary>
    public void CloseCase(Case aCase) {
      _MatchLogListBox.BeginUpdate();
      _MatchLogListBox.DataSource = null;
      _MatchLogListBox.EndUpdate();
      if (aCase is ICaseEventLog) {
        CaseEventLog lCaseEventLog = ((ICaseEventLog)aCase).EventLog;
        lCaseEventLog.EntryAdded -= new CaseEventLogEntryAddedDelegate(CaseEventLogEntryAddedHandler);
        lCaseEventLog.EntryChanged -= new CaseEventLogEntryChangedDelegate(CaseEventLogEntryChangedHandler);
      }
      _ActiveCase = null;
    }
    #endregion

    #region Public Properties
    public Form Form {
      get {
        return _Form;
      }
    }
    #endregion
  }
}
