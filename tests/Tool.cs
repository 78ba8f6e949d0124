/*
 * Runs the tool as a user would during tests: it builds a CaseController over a cases assembly and
 * a data folder, shows the Cases window and pumps messages so the window is ready. Read-only
 * properties find controls by type each time they are read. Select and Menu act on those controls
 * and then pump messages, so the tool's handlers have run before the test reads results.
 * StoredStatus reads the status back from Cases.xml on disk. Tests run one at a time, and Dispose
 * closes every case in the static CaseFoundation.CaseModel.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UITestingFramework;

[assembly: Xunit.v3.Parallelization(Mode = Xunit.Sdk.ParallelMode.None)]

/// <summary>
/// Starts the tool as its Main does, on a cases assembly beside the test program and a data
/// folder, shows the Cases window and reaches its controls as a user would.
/// </summary>
sealed class Tool : IDisposable
{
   public readonly CaseController Controller;
   public readonly string DataFolder;

   public Tool(string aCasesAssembly = "SampleCases", string aDataFolder = null)
   {
      // With no folder given, each Tool gets a fresh temp path such as uitf- plus 32 hex digits,
      // so tests do not share Cases.xml.
      DataFolder = aDataFolder ?? NewDataFolder();
      Controller = new CaseController(aCasesAssembly, DataFolder);
      Form.Show();
      Application.DoEvents();
   }

   public static string NewDataFolder()
   {
      return Path.Combine(Path.GetTempPath(), "uitf-" + Guid.NewGuid().ToString("N"));
   }

   public Form Form => Controller.CaseList.Form;
   public ListView List => Form.Controls.OfType<ListView>().Single();
   public string[] Rows => List.Items.Cast<ListViewItem>().Select(aItem => aItem.Text).ToArray();
   public int[] Icons => List.Items.Cast<ListViewItem>().Select(aItem => aItem.StateImageIndex).ToArray();
   /// <summary>
   /// The cast throws if a row's Tag holds anything but a Case.
   /// </summary>
   public Case Case(int aRow) => (Case)List.Items[aRow].Tag;
   /// <summary>
   /// The level is the position among the panel's combo boxes, in control order.
   /// </summary>
   public ComboBox Combo(int aLevel) => Form.Controls.OfType<Panel>().Single().Controls.OfType<ComboBox>().ElementAt(aLevel);
   public ListBox EventLog => Controller.Monitor.Form.Controls.OfType<ListBox>().First();
   /// <summary>
   /// If the monitor has only one list box, EventLog and MatchLog return the same box.
   /// </summary>
   public ListBox MatchLog => Controller.Monitor.Form.Controls.OfType<ListBox>().Last();
   public string[] EventLines => EventLog.Items.Cast<object>().Select(aItem => aItem.ToString()).ToArray();
   public string[] MatchLines => MatchLog.Items.Cast<object>().Select(aItem => aItem.ToString()).ToArray();
   public string MasterFile(string aCase) => Path.Combine(DataFolder, "Masters", aCase + ".master");

   public void Select(int aRow)
   {
      List.Items[aRow].Selected = true;
      Application.DoEvents();
   }

   public void Menu(string aText)
   {
      // Single throws when no item, or more than one item, has the given text.
      Form.ContextMenu.MenuItems.Cast<MenuItem>().Single(aItem => aItem.Text == aText).PerformClick();
      Application.DoEvents();
   }

   /// <summary>
   /// The status that Cases.xml holds for a case, as the tool wrote it.
   /// </summary>
   public string StoredStatus(string aCase)
   {
      System.Data.DataSet lDataSet = new System.Data.DataSet();
      lDataSet.ReadXml(Path.Combine(DataFolder, "Cases.xml"));
      System.Data.DataTable lTable = lDataSet.Tables["CaseStatus"];
      // With no CaseStatus table or no matching name, the method returns null.
      System.Data.DataRow lRow = lTable?.Rows.Cast<System.Data.DataRow>().SingleOrDefault(aRow => (string)aRow["Name"] == aCase);
      // The status is stored as a number and returned as its CaseStatus name.
      return lRow == null ? null : ((CaseStatus)Convert.ToInt32(lRow["Status"])).ToString();
   }

   public void Dispose()
   {
      foreach (Case lCase in CaseFoundation.CaseModel.Cases)
      {
         lCase.Close();
      }
      Controller.Monitor.Form.Dispose();
      Form.Dispose();
      Application.DoEvents();
   }
}
