/*
 * Base class for one UI test case. A derived class names a CaseState type, and Go runs Setup, Test
 * and Block, puts the mouse cursor back, pulls test values into that state and matches the state
 * against itself. Verify and GenerateMaster both Close any earlier run before calling Go. Verify
 * then compares the state with the master stored under the type name and sets Passed or Failed.
 * GenerateMaster instead writes the state as the new master and sets NoVerify. Both save the
 * status through CaseFoundation.CaseModel, and listeners follow each step through the setup,
 * completed, verified, closed and status events.
 */
namespace UITestingFramework
{
   using System;
   using System.Drawing;
   using System.Windows.Forms;

   /// <summary>
   /// Cases sort by type name, and ToString, Number and FullName are cut from that same name, so a
   /// derived type's name carries both its number and its display name.
   /// </summary>
   [IsAncestor()]
   public abstract class Case : IComparable
   {
      #region delegate members

      CaseSetupDelegate _CaseSetupDelegate;
      CaseCompletedDelegate _CaseCompletedDelegate;
      CaseVerifiedDelegate _CaseVerifiedDelegate;
      CaseStatusChangedDelegate _CaseStatusChangedDelegate;
      CaseClosedDelegate _CaseClosedDelegate;
      #endregion
      CaseStatus _Status;
      MatchLog _MatchLog;
      CaseState _State;
      /// <summary>
      /// True from construction until Go, so a Close before any run, or a second Close, does
      /// nothing.
      /// </summary>
      bool _Closed;

      // To bedefined in derived classes.
      public abstract Type StateType
      {
         get;
      }

      /// <summary>
      /// StateType is read in the base constructor, before the derived constructor body runs, so an
      /// override must not depend on derived fields. The type needs a public parameterless
      /// constructor and must derive from CaseState, or the cast throws.
      /// </summary>
      public Case()
      {
         _State = (CaseState)Activator.CreateInstance(StateType);
         _Closed = true;
      }

      /// <summary>
      /// Matching the state against itself fills MatchLog from the current run alone, without any
      /// master file.
      /// </summary>
      private void CreateMirrorMatchLog()
      {
         _MatchLog = new MatchLog();
         MatchMaker.Match(
            _State.TestObject, _State, _State,
            _MatchLog);
      }

      /// <summary>
      /// Reads the master written by GenerateMaster, using the same type name and MasterPath, and
      /// matches the current test object and state against it. The new log replaces the mirror log
      /// that Go built.
      /// </summary>
      private void InternalVerify()
      {
         CaseMasterFile cmf = new CaseMasterFile(this.GetType().Name,
            CaseFoundation.CaseModel.MasterPath);
         CaseState s = cmf.ReadState();
         _MatchLog = new MatchLog();
         bool match = MatchMaker.Match(_State.TestObject,
            _State, s, _MatchLog);
         if (match)
         {
            // Assigning through the property rather than the field raises StatusChanged at once.
            this.Status = CaseStatus.Passed;
         }
         else
         {
            this.Status = CaseStatus.Failed;
         }
      }

      // The following three are to be overridden.
      protected virtual void Setup() {}
      protected virtual void Test() {}
      protected virtual void TearDown() {}

      public CaseState GetState()
      {
         return _State;
      }

      // The object being tested.
      protected object TestObject
      {
         get
         {
            return _State.TestObject;
         }
         set
         {
            _State.TestObject = value;
         }
      }

      public override string ToString()
      {
         // Drops the first eight characters of the type name: for a type named Case0012Login this
         // returns "Login". A name shorter than eight characters throws
         // ArgumentOutOfRangeException.
         return this.GetType().Name.Substring(8);
      }

      /// <summary>
      /// Runs after Test and before the cursor is restored and test values are extracted, so an
      /// override can hold the run at that point.
      /// </summary>
      public virtual void Block()
      {
         // Do nothing.
      }

      /// <summary>
      /// CaseClosed fires before TearDown, so listeners still see the test object. Afterwards the
      /// log is emptied and the test object set to null.
      /// </summary>
      public void Close()
      {
         if (!_Closed)
         {
            TriggerCaseClosed();
            _Closed = true;
            TearDown();
            // No log yet when Setup or Test threw during the first Go.
            if (_MatchLog != null)
            {
               _MatchLog.Entries.Clear();
            }
            _State.TestObject = null;
         }
      }

      /// <summary>
      /// After this, HasMaster is true, because the status becomes NoVerify rather than NoMaster.
      /// </summary>
      public void GenerateMaster()
      {
         Close();
         Go();
         CaseMasterFile mf = new CaseMasterFile(
            this.GetType().Name,
            CaseFoundation.CaseModel.MasterPath);
         mf.WriteState(_State);
         _Status = CaseStatus.NoVerify;
         TriggerStatusChanged();          
         CaseFoundation.CaseModel.SaveStatus(this);
      }

      /// <summary>
      /// Go does not tear down an earlier run itself; Verify and GenerateMaster call Close first
      /// for that. An exception from Setup or Test leaves _Closed false, so a later Close still
      /// runs TearDown.
      /// </summary>
      public void Go()
      {
         _Closed = false;
         Setup();
         TriggerCaseSetup();
         // The cursor position is saved around Test and Block and put back afterwards, so pointer
         // moves made by the test don't stay.
         Point p = Cursor.Position;
         Test();
         Block();
         Cursor.Position = p;
         // Extraction comes after Block, so values are read only once the test has finished acting
         // on the object.
         _State.ExtractTestValues();
         CreateMirrorMatchLog();
         TriggerCaseCompleted();
      }

      public void Verify()
      {
         Close();
         Go();
         InternalVerify();
         TriggerStatusChanged();
         CaseFoundation.CaseModel.SaveStatus(this);
         TriggerCaseVerified();
      }

      public Image Image
      {
         get
         {
            // Only these four statuses have icons; any other value throws.
            switch (_Status)
            {
               case CaseStatus.NoMaster:
                  return CaseStatusIcons.NoMaster;
               case CaseStatus.NoVerify:
                  return CaseStatusIcons.NoVerify;
               case CaseStatus.Failed:
                  return CaseStatusIcons.Failed;
               case CaseStatus.Passed:
                  return CaseStatusIcons.Passed;
               default:
                  throw new Exception(this.GetType().FullName + 
                     string.Format(": {0} not supported",
                     _Status.ToString()));
            }
         }
      }

      public bool HasMaster
      {
         get
         {
            return _Status != CaseStatus.NoMaster;
         }
      }

      public MatchLog MatchLog
      {
         get
         {
            return _MatchLog;
         }
      }

      public int Number
      {
         get
         {
            string s = this.GetType().Name;
            // Characters four to seven of the type name must be digits: Case0012Login gives 12.
            // Otherwise Convert throws FormatException.
            return Convert.ToInt32(s.Substring(4, 4));
         }
      }

      public string Name
      {
         get
         {
            return ToString();
         }
      }

      public string FullName
      {
         get
         {
            // For Case0012Login this is "12 Login"; the leading zeros vanish because Number is an
            // int.
            return Number + " " + Name;
         }
      }

      public CaseStatus Status
      {
         get
         {
            return _Status;
         }
         set
         {
            _Status = value;
            TriggerStatusChanged();
         }
      }

      #region delegate definitions
      /// <summary>
      /// Each Trigger method calls its delegate only when one is attached; the add and remove
      /// accessors combine handlers through Delegator.
      /// </summary>
      private void TriggerCaseSetup()
      {
         if (_CaseSetupDelegate != null)
         {
            _CaseSetupDelegate(this);
         }
      }
      public event CaseSetupDelegate CaseSetup
      {
         add
         {
            _CaseSetupDelegate = (CaseSetupDelegate)UITestingFramework.Delegator.Add(_CaseSetupDelegate, value);
         }
         remove
         {
            _CaseSetupDelegate = (CaseSetupDelegate)UITestingFramework.Delegator.Remove(_CaseSetupDelegate, value);
         }
      }

      private void TriggerCaseCompleted()
      {
         if (_CaseCompletedDelegate != null)
         {
            _CaseCompletedDelegate(this);
         }
      }
      public event CaseCompletedDelegate CaseCompleted
      {
         add
         {
            _CaseCompletedDelegate = (CaseCompletedDelegate)UITestingFramework.Delegator.Add(_CaseCompletedDelegate, value);
         }
         remove
         {
            _CaseCompletedDelegate = (CaseCompletedDelegate)UITestingFramework.Delegator.Remove(_CaseCompletedDelegate, value);
         }
      }

      private void TriggerCaseVerified()
      {
         if (_CaseVerifiedDelegate != null)
         {
            _CaseVerifiedDelegate(this);
         }
      }
      public event CaseVerifiedDelegate CaseVerified
      {
         add
         {
            _CaseVerifiedDelegate = (CaseVerifiedDelegate)UITestingFramework.Delegator.Add(_CaseVerifiedDelegate, value);
         }
         remove
         {
            _CaseVerifiedDelegate = (CaseVerifiedDelegate)UITestingFramework.Delegator.Remove(_CaseVerifiedDelegate, value);
         }
      }

      private void TriggerCaseClosed()
      {
         if (_CaseClosedDelegate != null)
         {
            _CaseClosedDelegate(this);
         }
      }
      public event CaseClosedDelegate CaseClosed
      {
         add
         {
            _CaseClosedDelegate = (CaseClosedDelegate)UITestingFramework.Delegator.Add(_CaseClosedDelegate, value);
         }
         remove
         {
            _CaseClosedDelegate = (CaseClosedDelegate)UITestingFramework.Delegator.Remove(_CaseClosedDelegate, value);
         }
      }

      protected void TriggerStatusChanged()
      {
         if (_CaseStatusChangedDelegate != null)
         {
            _CaseStatusChangedDelegate(this);
         }
      }
      public event CaseStatusChangedDelegate StatusChanged
      {
         add
         {
            _CaseStatusChangedDelegate = (CaseStatusChangedDelegate)UITestingFramework.Delegator.Add(_CaseStatusChangedDelegate, value);
         }
         remove
         {
            _CaseStatusChangedDelegate = (CaseStatusChangedDelegate)UITestingFramework.Delegator.Remove(_CaseStatusChangedDelegate, value);
         }
      }
      #endregion
      #region IComparable Members
      /// <summary>
      /// Orders cases by type name, which CaseCollection.Sort relies on. A non-Case argument fails
      /// the cast, and null throws on GetType.
      /// </summary>
      int IComparable.CompareTo(object aObject)
      {
         Case c = (Case)aObject;
         return this.GetType().Name.CompareTo(c.GetType().Name);
      }
      #endregion
   }
}
