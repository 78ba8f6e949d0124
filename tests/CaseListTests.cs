/*
 * Tests drive the Cases and Monitor windows through a Tool wrapper. Each test opens the tool on a
 * cases assembly and a data folder, works the filter combos, row selection and menus, and checks
 * window titles, listed rows, status icons, stored statuses, master files and Monitor lines.
 * WriteCasesXml seeds a stored status before start. Owner-drawn list rows are checked by calling
 * the protected OnDrawItem into a bitmap and reading its pixels. One test needs xdotool and a live
 * display. Another runs a real message loop guarded by a timer.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using UITestingFramework;
using Xunit;

/// <summary>
/// The jobs of the Cases and Monitor windows, driven through their controls.
/// </summary>
public class CaseListTests
{
   /// <summary>
   /// Unfiltered rows of the sample assembly, in the order the list sorts them.
   /// </summary>
   private static readonly string[] AllRows = { "1 Greeting", "2 Chequers", "3 Signpost" };

   /// <summary>
   /// Writes one stored status as its integer value, plus empty category preferences, so the tool
   /// starts with that status and no restored filter.
   /// </summary>
   private static void WriteCasesXml(string aFolder, string aCase, CaseStatus aStatus)
   {
      Directory.CreateDirectory(aFolder);
      File.WriteAllText(Path.Combine(aFolder, "Cases.xml"),
         "<CaseModel><CaseStatus><Name>" + aCase + "</Name><Status>" + (int)aStatus + "</Status></CaseStatus>"
         + "<CaseCategoryPreferences><CaseCategory1 /><CaseCategory2 /><CaseCategory3 /></CaseCategoryPreferences></CaseModel>");
   }

   [Fact]
   public void StartOpensCasesWindowAndMonitorOnFirstActivation()
   {
      using (Tool lTool = new Tool())
      {
         Size lArea = SystemInformation.WorkingArea.Size;
         // Integer division truncates to tenths before taking four. For example, a width of 1920
         // gives 192 * 4 = 768, so the Cases window starts at x = 1152.
         int lWidth = lArea.Width / 10 * 4;
         Assert.Equal("no case - Testing Framework [Cases]", lTool.Form.Text);
         Assert.Equal(new Rectangle(lArea.Width - lWidth, 0, lWidth, lArea.Height), lTool.Form.Bounds);
         Assert.True(File.Exists(Path.Combine(lTool.DataFolder, "Cases.xml")));

         Form lMonitor = lTool.Controller.Monitor.Form;
         // OnActivated is protected, so it is called by reflection. The first activation shows the
         // Monitor on the left half; a later one must not show it again after the user hid it.
         MethodInfo lOnActivated = typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance);
         lOnActivated.Invoke(lTool.Form, new object[] { EventArgs.Empty });
         Assert.True(lMonitor.Visible);
         Assert.Equal(new Rectangle(0, 0, lArea.Width / 2, lArea.Height), lMonitor.Bounds);
         lMonitor.Hide();
         lOnActivated.Invoke(lTool.Form, new object[] { EventArgs.Empty });
         Assert.False(lMonitor.Visible);
      }
   }

   [Fact]
   public void ListShowsConcreteCasesSortedWithStoredStatusIcons()
   {
      string lFolder = Tool.NewDataFolder();
      WriteCasesXml(lFolder, "Case0002Chequers", CaseStatus.Failed);
      using (Tool lTool = new Tool("SampleCases", lFolder))
      {
         Assert.Equal(AllRows, lTool.Rows);
         // Icon 0 marks no stored status and 3 marks Failed; the other tests show 1 for NoVerify
         // and 2 for Passed.
         Assert.Equal(new[] { 0, 3, 0 }, lTool.Icons);

         lTool.Combo(0).SelectedItem = "Failed";
         Assert.Equal(new[] { "2 Chequers" }, lTool.Rows);
      }
   }

   [Fact]
   public void FilterChainsCategoriesAndRestoresThemAtNextStart()
   {
      string lFolder = Tool.NewDataFolder();
      using (Tool lTool = new Tool("SampleCases", lFolder))
      {
         // The first combo holds All and Failed, then the categories in name order. The later
         // combos hold only categories.
         Assert.Equal(new[] { "All", "Failed", "Colours", "TextEntry" }, lTool.Combo(0).Items.Cast<string>());
         lTool.Combo(0).SelectedItem = "TextEntry";
         Assert.Equal(new[] { "1 Greeting", "3 Signpost" }, lTool.Rows);
         Assert.Equal(new[] { "Colours", "TextEntry" }, lTool.Combo(1).Items.Cast<string>());
         lTool.Combo(1).SelectedItem = "Colours";
         Assert.Equal(new[] { "3 Signpost" }, lTool.Rows);
         Assert.Equal(new[] { "Colours", "TextEntry" }, lTool.Combo(2).Items.Cast<string>());
         lTool.Combo(2).SelectedItem = "TextEntry";
         Assert.Equal(new[] { "3 Signpost" }, lTool.Rows);
      }
      // A second Tool on the same folder must come up with the three saved choices and the
      // filtered list.
      using (Tool lTool = new Tool("SampleCases", lFolder))
      {
         Assert.Equal("TextEntry", lTool.Combo(0).SelectedItem);
         Assert.Equal("Colours", lTool.Combo(1).SelectedItem);
         Assert.Equal("TextEntry", lTool.Combo(2).SelectedItem);
         Assert.Equal(new[] { "3 Signpost" }, lTool.Rows);

         // Going back to All clears the second combo to index -1 and disables the third.
         lTool.Combo(0).SelectedItem = "All";
         Assert.Equal(AllRows, lTool.Rows);
         Assert.Equal(-1, lTool.Combo(1).SelectedIndex);
         Assert.False(lTool.Combo(2).Enabled);
      }
   }

   [Fact]
   public void CategoryWithAttributeInsideItsNameCanBeChosen()
   {
      using (Tool lTool = new Tool("TestCases"))
      {
         // Only a trailing "Attribute" is treated as a suffix, so the category named AttributeGrid
         // maps to AttributeGridAttribute.
         Attribute lCategory = CaseFoundation.CaseModel.CaseCategories[CaseModel.TextToAttribute("AttributeGrid")];
         Assert.Equal("AttributeGridAttribute", lCategory.GetType().Name);

         lTool.Combo(0).SelectedItem = "AttributeGrid";
         Assert.Same(lCategory, CaseFoundation.CaseModel.Category1);
         Assert.Equal(new[] { "1 Batch" }, lTool.Rows);
         Assert.Equal(new[] { "AttributeGrid" }, lTool.Combo(1).Items.Cast<string>());
      }
   }

   [Fact]
   public void SelectingRowClosesPreviousCaseAndRunsThisOne()
   {
      using (Tool lTool = new Tool())
      {
         lTool.Select(0);
         // Single throws unless exactly one form titled "Sample" is open, which proves the first
         // run left its form up.
         Form lFirstForm = Application.OpenForms.Cast<Form>().Single(aForm => aForm.Text == "Sample");
         Assert.Equal("1.Greeting - Testing Framework [Cases]", lTool.Form.Text);
         Assert.Equal("1.Greeting - Testing Framework [Monitor]", lTool.Controller.Monitor.Form.Text);
         Assert.Equal(new[] { "Typed Hello", "Painted Blue and White" }, lTool.EventLines);
         Assert.Contains("Text: Hello", lTool.MatchLines);

         lTool.Select(2);
         // Selecting another row has closed the previous case, and its form is disposed.
         Assert.True(lFirstForm.IsDisposed);
         Assert.Equal("3.Signpost - Testing Framework [Monitor]", lTool.Controller.Monitor.Form.Text);
         Assert.Equal(new[] { "Typed Stop", "Painted Red and Yellow" }, lTool.EventLines);
         Assert.Contains("Text: Stop", lTool.MatchLines);
      }
   }

   /// <summary>
   /// Setup always throws; TearDowns counts how often TearDown runs.
   /// </summary>
   private class SetupFailsCase : Case
   {
      public int TearDowns;

      public override Type StateType
      {
         get { return typeof(CaseState); }
      }

      protected override void Setup()
      {
         throw new InvalidOperationException("No form");
      }

      protected override void TearDown()
      {
         TearDowns++;
      }
   }

   [Fact]
   public void CaseWhoseFirstRunThrewStillCloses()
   {
      SetupFailsCase lCase = new SetupFailsCase();
      // Go lets the Setup exception through, yet Close must still call TearDown once and leave
      // MatchLog null.
      Assert.Throws<InvalidOperationException>(() => lCase.Go());
      lCase.Close();
      Assert.Equal(1, lCase.TearDowns);
      Assert.Null(lCase.MatchLog);
   }

   [Fact]
   public void CtrlSelectOnlySelectsTheRow()
   {
      using (Tool lTool = new Tool())
      {
         Point lCorner = lTool.Form.PointToScreen(Point.Empty);
         // Keydown is paired with keyup in the finally block, so Ctrl is released even when Select
         // throws.
         PressCtrl("mousemove " + (lCorner.X + 50) + " " + (lCorner.Y + 200) + " keydown ctrl", Keys.Control);
         try
         {
            lTool.Select(0);
         }
         finally
         {
            PressCtrl("keyup ctrl", Keys.None);
         }
         // With Ctrl held the title follows the row, but the case does not run: it has no match
         // log and no Sample form.
         Assert.Equal("1.Greeting - Testing Framework [Cases]", lTool.Form.Text);
         Assert.Null(lTool.Case(0).MatchLog);
         Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), aForm => aForm.Text == "Sample");
      }
   }

   /// <summary>
   /// Presses or releases Ctrl on the display, as a user does, until the tool sees it.
   /// </summary>
   private static void PressCtrl(string aXdotoolArguments, Keys aModifiers)
   {
      System.Diagnostics.Process.Start("xdotool", aXdotoolArguments).WaitForExit();
      // Waits up to 40 rounds of 50 ms, about 2 seconds, pumping messages until ModifierKeys shows
      // the change.
      for (int i = 0; i < 40 && Control.ModifierKeys != aModifiers; i++)
      {
         System.Threading.Thread.Sleep(50);
         Application.DoEvents();
      }
      Assert.Equal(aModifiers, Control.ModifierKeys);
   }

   [Theory]
   [InlineData("Generate Master", new[] { "Case0002Chequers" })]
   [InlineData("Generate All Masters", new[] { "Case0001Greeting", "Case0002Chequers", "Case0003Signpost" })]
   [InlineData("Generate All Masters From Here", new[] { "Case0002Chequers", "Case0003Signpost" })]
   public void GenerateMastersWritesMastersAndNoVerifyStatus(string aMenu, string[] aGenerated)
   {
      using (Tool lTool = new Tool())
      {
         // Row 1 is Chequers, so "From Here" covers Chequers and Signpost only.
         lTool.Select(1);
         lTool.Menu(aMenu);
         string[] lCases = { "Case0001Greeting", "Case0002Chequers", "Case0003Signpost" };
         for (int i = 0; i < lCases.Length; i++)
         {
            bool lGenerated = aGenerated.Contains(lCases[i]);
            Assert.Equal(lGenerated, File.Exists(lTool.MasterFile(lCases[i])));
            // Generated cases store NoVerify and show icon 1; the others keep no status and icon
            // 0.
            Assert.Equal(lGenerated ? "NoVerify" : null, lTool.StoredStatus(lCases[i]));
            Assert.Equal(lGenerated ? 1 : 0, lTool.Icons[i]);
         }
         // A ".txt" file beside each master holds the plain-text tree of the state, starting with
         // its type name.
         string lText = File.ReadAllText(lTool.MasterFile("Case0002Chequers") + ".txt");
         Assert.StartsWith("SampleCases.SampleState", lText);
         Assert.Contains("_Text = Draughts", lText);
         Assert.Contains("_Summary = Painted Black and White", lText);
      }
   }

   [Fact]
   public void VerifyPassesOnEqualStateAndFailsOnDifferentValue()
   {
      using (Tool lTool = new Tool())
      {
         // Masters for Signpost and Greeting are made first. Copying Signpost's over Greeting's
         // later makes Verify compare Hello with Stop.
         lTool.Select(2);
         lTool.Menu("Generate Master");
         lTool.Select(0);
         lTool.Menu("Generate Master");
         lTool.Menu("Verify");
         Assert.Equal(CaseStatus.Passed, lTool.Case(0).Status);
         Assert.Equal("Passed", lTool.StoredStatus("Case0001Greeting"));
         Assert.Equal(2, lTool.Icons[0]);

         File.Copy(lTool.MasterFile("Case0003Signpost"), lTool.MasterFile("Case0001Greeting"), true);
         lTool.Menu("Verify");
         Assert.Equal(CaseStatus.Failed, lTool.Case(0).Status);
         Assert.Equal("Failed", lTool.StoredStatus("Case0001Greeting"));
         Assert.Equal(3, lTool.Icons[0]);
         // Single throws unless exactly one Fail entry exists.
         MatchEntry lFail = lTool.Case(0).MatchLog.Entries.Cast<MatchEntry>().Single(aEntry => aEntry.Status == MatchEntryStatus.Fail);
         Assert.Equal("Text: Hello does not match Stop", lFail.Summary);
         Assert.Contains(lFail.Summary, lTool.MatchLines);
      }
   }

   [Fact]
   public void VerifySkipsCasesWithoutMaster()
   {
      // With no master, neither Verify nor Verify All stores a status or creates the Masters
      // folder.
      using (Tool lTool = new Tool())
      {
         lTool.Select(0);
         lTool.Menu("Verify");
         lTool.Menu("Verify All");
         Assert.Equal(new[] { 0, 0, 0 }, lTool.Icons);
         Assert.Null(lTool.StoredStatus("Case0001Greeting"));
         Assert.False(Directory.Exists(Path.Combine(lTool.DataFolder, "Masters")));
      }
   }

   [Fact]
   public void VerifyAllRunsInBatchModeAndStopsAfterFirstFailure()
   {
      // Case0001Batch types its BatchMode. Masters are generated outside batch mode, so the Verify
      // All run, which types "Batch mode True", fails. Afterwards BatchMode is back to false, and
      // Verify All stopped before Case0002Plain, which keeps NoVerify.
      using (Tool lTool = new Tool("TestCases"))
      {
         lTool.Menu("Generate All Masters");
         lTool.Menu("Verify All");
         Assert.Equal(CaseStatus.Failed, lTool.Case(0).Status);
         Assert.Equal("Batch mode True", ((IText)lTool.Case(0).GetState()).Text);
         Assert.False(((IBatchMode)lTool.Case(0)).BatchMode);
         Assert.Equal(CaseStatus.NoVerify, lTool.Case(1).Status);

         lTool.Select(1);
         // From row 1 only Case0002Plain runs and passes; the Batch case keeps its Failed status.
         lTool.Menu("Verify All From Here");
         Assert.Equal(new[] { "Failed", "Passed" }, new[] { lTool.StoredStatus("Case0001Batch"), lTool.StoredStatus("Case0002Plain") });
      }
   }

   [Fact]
   public void MonitorTintsLinesAndShowsLiveAndMasterSamples()
   {
      using (Tool lTool = new Tool())
      {
         lTool.Menu("Generate All Masters");
         lTool.Select(1);
         // Overwriting Chequers' master with Signpost's makes panel 0 differ: Black live against
         // Red master.
         File.Copy(lTool.MasterFile("Case0003Signpost"), lTool.MasterFile("Case0002Chequers"), true);
         lTool.Menu("Verify");

         ListBox lMatchLog = lTool.MatchLog;
         // Selecting the first match entry fills the live viewer and the master viewer, found as
         // the first and second SampleViewer.
         lMatchLog.SelectedIndex = 0;
         Label[] lLabels = lTool.Controller.Monitor.Form.Controls.OfType<Label>().ToArray();
         Assert.Equal("Live Sample [Panel]", lLabels[2].Text);
         Assert.Equal("Master Sample [Panel]", lLabels[3].Text);
         SampleViewer[] lViewers = lTool.Controller.Monitor.Form.Controls.OfType<SampleViewer>().ToArray();
         Assert.Equal(16, lViewers[0].Colors.Count);
         Assert.Equal(Color.Black.ToArgb(), lViewers[0].Colors[0].ToArgb());
         Assert.Equal(Color.Red.ToArgb(), lViewers[1].Colors[0].ToArgb());

         MatchEntry[] lEntries = lTool.Case(1).MatchLog.Entries.Cast<MatchEntry>().ToArray();
         int lFail = Array.FindIndex(lEntries, aEntry => aEntry.Status == MatchEntryStatus.Fail);
         // Pass rows get a light green background and fail rows a pink one. The fail row, at
         // indent 1, starts its text 8 to 12 pixels further right.
         Assert.Equal(Color.FromArgb(191, 255, 191), DrawnBackground(lMatchLog, 0));
         Assert.Equal(Color.FromArgb(246, 196, 206), DrawnBackground(lMatchLog, lFail));
         Assert.Equal(1, lEntries[lFail].Indent);
         Assert.InRange(FirstInkColumn(lMatchLog, lFail) - FirstInkColumn(lMatchLog, 0), 8, 12);
      }
   }

   private static Bitmap DrawItem(ListBox aListBox, int aIndex)
   {
      // Draws one row into a 200-pixel-wide bitmap with DrawItemState.None, so no selection colour
      // hides the tint.
      Bitmap lBitmap = new Bitmap(200, aListBox.ItemHeight);
      using (Graphics lGraphics = Graphics.FromImage(lBitmap))
      {
         DrawItemEventArgs lArgs = new DrawItemEventArgs(lGraphics, aListBox.Font, new Rectangle(0, 0, 200, aListBox.ItemHeight), aIndex, DrawItemState.None);
         typeof(ListBox).GetMethod("OnDrawItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(aListBox, new object[] { lArgs });
      }
      return lBitmap;
   }

   private static Color DrawnBackground(ListBox aListBox, int aIndex)
   {
      // Samples near the right edge, away from the text. Alpha is dropped so the result equals a
      // Color.FromArgb(r, g, b) value.
      Color lColor = DrawItem(aListBox, aIndex).GetPixel(190, 2);
      return Color.FromArgb(lColor.R, lColor.G, lColor.B);
   }

   /// <summary>
   /// Scans column by column for the first dark pixel (brightness below 0.3), which marks where the
   /// text starts; returns -1 if none is found.
   /// </summary>
   private static int FirstInkColumn(ListBox aListBox, int aIndex)
   {
      Bitmap lBitmap = DrawItem(aListBox, aIndex);
      for (int x = 0; x < lBitmap.Width; x++)
      {
         for (int y = 0; y < lBitmap.Height; y++)
         {
            if (lBitmap.GetPixel(x, y).GetBrightness() < 0.3)
            {
               return x;
            }
         }
      }
      return -1;
   }

   [Theory]
   [InlineData(false)]
   [InlineData(true)]
   public void ClosingCasesWindowOrShutDownEndsMessageLoop(bool aShutDown)
   {
      // The first tick closes the Cases window, or shows and closes the Monitor. It then marks the
      // timer and stretches it to 10 seconds. A second tick only comes if the loop kept running:
      // it records a timeout and forces ExitThread so the test cannot hang.
      CaseController lController = new CaseController("SampleCases", Tool.NewDataFolder());
      bool lTimedOut = false;
      Timer lTimer = new Timer();
      lTimer.Interval = 200;
      lTimer.Tick += delegate
      {
         if (lTimer.Tag != null)
         {
            lTimedOut = true;
            Application.ExitThread();
         }
         else if (aShutDown)
         {
            lController.Monitor.Form.Show();
            lController.Monitor.Form.Close();
         }
         else
         {
            lController.CaseList.Form.Close();
         }
         lTimer.Tag = lTimer;
         lTimer.Interval = 10000;
      };
      lTimer.Start();
      Application.Run(lController);
      lTimer.Dispose();
      lController.Monitor.Form.Dispose();
      lController.CaseList.Form.Dispose();
      Assert.False(lTimedOut);
   }
}
