/*
 * Application context that wires a CaseList to a Monitor. The list's form becomes the main form,
 * and the list's setup, completed, verified and closed events are passed on to the monitor. The
 * monitor's form is shown the first time the main form is activated, and ShutDown ends the message
 * loop through ExitThreadCore.
 */
namespace UITestingFramework
{
   using System;
   using System.Windows.Forms;
   using System.Threading;

   public class CaseController : ApplicationContext, IShutDown
   {
      private CaseList _CaseList;
      private Monitor _Monitor;

      public CaseController(string aCasesAssemblyName, string aMasterPath)
      {
         _CaseList = new CaseList(aCasesAssemblyName, aMasterPath);
         _CaseList.CaseSetup += new CaseSetupDelegate(CaseListCaseSetupHandler);
         _CaseList.CaseCompleted += new CaseCompletedDelegate(CaseListCaseCompletedHandler);
         _CaseList.CaseVerified += new CaseVerifiedDelegate(CaseListCaseVerifiedHandler);
         _CaseList.CaseClosed += new CaseClosedDelegate(CaseListCaseClosedHandler);
         _Monitor = new Monitor(this);
         this.MainForm = _CaseList.Form;
         MainForm.Activated += new System.EventHandler(this.MainFormActivatedHandler);
      }

      private void CaseListCaseSetupHandler(Case aCase)
      {
         _Monitor.CaseSetup(aCase);
      }
      
      private void CaseListCaseCompletedHandler(Case aCase)
      {
         _Monitor.ShowCase(aCase);
      }
      
      private void CaseListCaseVerifiedHandler(Case aCase)
      {
         _Monitor.ShowCase(aCase);
      }
      
      private void CaseListCaseClosedHandler(Case aCase)
      {
         _Monitor.CloseCase(aCase);
      }

      public CaseList CaseList
      {
         get
         {
            return _CaseList;
         }
      }

      public Monitor Monitor
      {
         get
         {
            return _Monitor;
         }
      }

      void IShutDown.ShutDown()
      {
         ExitThreadCore();
      }

      private void MainFormActivatedHandler(object aSender, System.EventArgs ea)
      {
         // Unsubscribing first makes the monitor form show only once. A freshly built delegate
         // removes the old one because delegates compare equal by target and method.
         MainForm.Activated -= new System.EventHandler(this.MainFormActivatedHandler);
         _Monitor.Form.Show();
      }
   }
}
