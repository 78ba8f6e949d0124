/*
 * Runs each sample case against a small WinForms form. Setup makes a fresh CaseEventLog and a
 * SampleForm that holds it, and shows the form. Test calls TypeText and PaintPanels, which change
 * the form and each add one log line. TearDown closes the form. SampleState then copies the text,
 * the 16 panel colours in panel order and the log summaries off the form, and serializes them
 * under fixed keys so they can be stored and compared. The empty attribute classes act only as
 * category tags on the cases.
 */
namespace SampleCases
{
   using System;
   using System.Drawing;
   using System.Runtime.Serialization;
   using System.Windows.Forms;
   using UITestingFramework;

   #region Categories
   /// <summary>
   /// Marker attribute with no members. The Cases window lists it as the TextEntry category filter.
   /// </summary>
   public class TextEntryAttribute : Attribute
   {
   }

   public class ColoursAttribute : Attribute
   {
   }
   #endregion

   /// <summary>
   /// The form under test: a text box above a 4x4 grid of panels. It carries the running case's
   /// event log, so that the state can copy its lines.
   /// </summary>
   public class SampleForm : Form
   {
      private TextBox _TextBox = new TextBox();
      private Panel[] _Panels = new Panel[16];
      /// <summary>
      /// This is the same instance the owning SampleCase writes to, so lines added during Test are
      /// visible to SampleState through the form.
      /// </summary>
      private CaseEventLog _EventLog;

      public SampleForm(CaseEventLog aEventLog)
      {
         _EventLog = aEventLog;
         Text = "Sample";
         _TextBox.Parent = this;
         for (int i = 0; i < _Panels.Length; i++)
         {
            _Panels[i] = new Panel();
            _Panels[i].Parent = this;
            // The panels form a 4x4 grid: column i % 4, row i / 4, placed 25 pixels down. For
            // example, i = 6 gives column 2 and row 1, so its bounds are (40, 45, 20, 20).
            _Panels[i].SetBounds(20 * (i % 4), 25 + 20 * (i / 4), 20, 20);
         }
      }

      public TextBox TextBox
      {
         get { return _TextBox; }
      }

      public Panel[] Panels
      {
         get { return _Panels; }
      }

      public CaseEventLog EventLog
      {
         get { return _EventLog; }
      }
   }

   /// <summary>
   /// What a run leaves on the form: the text, the 16 panel colours and the event log lines.
   /// </summary>
   [Serializable]
   public class SampleState : CaseState, IText, IColorCollection, IControlTypeName, ICaseEventLogEntryCollection
   {
      private string _Text;
      private ColorCollection _Colors = new ColorCollection();
      private CaseEventLogEntryCollection _Entries = new CaseEventLogEntryCollection();

      public SampleState()
      {
      }

      /// <summary>
      /// TestObject must be a SampleForm, otherwise the cast throws. Each collection is rebuilt
      /// rather than appended to, so a second extraction does not double the values. Entries are
      /// copied as new CaseEventLogEntry objects with the same summary, so the state does not hold
      /// the live log's entries.
      /// </summary>
      public override void ExtractTestValues()
      {
         SampleForm lForm = (SampleForm)TestObject;
         _Text = lForm.TextBox.Text;
         _Colors = new ColorCollection();
         foreach (Panel lPanel in lForm.Panels)
         {
            _Colors.Add(lPanel.BackColor);
         }
         _Entries = new CaseEventLogEntryCollection();
         foreach (CaseEventLogEntry lEntry in lForm.EventLog.Entries)
         {
            _Entries.Add(new CaseEventLogEntry(lEntry.Summary));
         }
      }

      public string Text
      {
         get { return _Text; }
      }

      public ColorCollection Colors
      {
         get { return _Colors; }
      }

      public string Name
      {
         // Always returns "Panel", whatever the state holds. The Monitor shows it in labels such
         // as "Live Sample [Panel]".
         get { return typeof(Panel).Name; }
      }

      public CaseEventLogEntryCollection Entries
      {
         get { return _Entries; }
      }

      #region ISerializable
      /// <summary>
      /// Reads the same three keys that GetObjectData writes. A key renamed in only one place makes
      /// loading fail.
      /// </summary>
      protected SampleState(SerializationInfo aInfo, StreamingContext aContext)
         : base(aInfo, aContext)
      {
         _Text = aInfo.GetString("_Text");
         _Colors = (ColorCollection)aInfo.GetValue("_Colors", typeof(ColorCollection));
         _Entries = (CaseEventLogEntryCollection)aInfo.GetValue("_Entries", typeof(CaseEventLogEntryCollection));
      }

      public override void GetObjectData(SerializationInfo aInfo, StreamingContext aContext)
      {
         aInfo.AddValue("_Text", _Text);
         aInfo.AddValue("_Colors", _Colors);
         aInfo.AddValue("_Entries", _Entries);
      }
      #endregion
   }

   /// <summary>
   /// Base of the sample cases: opens a fresh form and event log for every run.
   /// </summary>
   [IsAncestor]
   public abstract class SampleCase : Case, ICaseEventLog
   {
      /// <summary>
      /// Replaced by a new log in every Setup, so each run starts with an empty log.
      /// </summary>
      private CaseEventLog _EventLog = new CaseEventLog();

      public override Type StateType
      {
         get { return typeof(SampleState); }
      }

      public CaseEventLog EventLog
      {
         get { return _EventLog; }
      }

      /// <summary>
      /// Only valid once Setup has set TestObject.
      /// </summary>
      protected SampleForm Form
      {
         get { return (SampleForm)TestObject; }
      }

      /// <summary>
      /// The new log must exist before the form is built, because the form keeps the instance it is
      /// given. Reusing the old log would carry the previous run's lines into this state.
      /// </summary>
      protected override void Setup()
      {
         _EventLog = new CaseEventLog();
         TestObject = new SampleForm(_EventLog);
         Form.Show();
      }

      protected override void TearDown()
      {
         Form.Close();
      }

      /// <summary>
      /// Sets the text directly rather than sending keystrokes, then logs "Typed " plus the text.
      /// </summary>
      protected void TypeText(string aText)
      {
         Form.TextBox.Text = aText;
         _EventLog.Entries.Add(new CaseEventLogEntry("Typed " + aText));
      }

      protected void PaintPanels(Color aColor1, Color aColor2)
      {
         for (int i = 0; i < Form.Panels.Length; i++)
         {
            // Chequer pattern. i = 0 gives 0, so colour 1. i = 1 gives 1, so colour 2. i = 4 gives
            // 4 + 1 = 5, so colour 2. Each row therefore starts with the opposite colour to the
            // row above.
            Form.Panels[i].BackColor = ((i + i / 4) % 2 == 0) ? aColor1 : aColor2;
         }
         // Uses Color.Name, so Blue and White log as "Painted Blue and White".
         _EventLog.Entries.Add(new CaseEventLogEntry("Painted " + aColor1.Name + " and " + aColor2.Name));
      }
   }

   [TextEntry]
   public class Case0001Greeting : SampleCase
   {
      protected override void Test()
      {
         TypeText("Hello");
         PaintPanels(Color.Blue, Color.White);
      }
   }

   [Colours]
   public class Case0002Chequers : SampleCase
   {
      protected override void Test()
      {
         TypeText("Draughts");
         PaintPanels(Color.Black, Color.White);
      }
   }

   /// <summary>
   /// Tagged with both categories, so filtering on TextEntry and then Colours leaves this case
   /// alone.
   /// </summary>
   [TextEntry, Colours]
   public class Case0003Signpost : SampleCase
   {
      protected override void Test()
      {
         TypeText("Stop");
         PaintPanels(Color.Red, Color.Yellow);
      }
   }
}
