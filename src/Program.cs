namespace UITestingFramework
{
   using System;
   using System.Windows.Forms;

   /// <summary>
   /// Starts the tool: args[0] names the cases assembly beside the executable, without ".dll";
   /// args[1] is the data folder that holds Cases.xml and the masters.
   /// </summary>
   public sealed class Program
   {
      private Program()
      {
      }

      [STAThread]
      public static void Main(string[] aArgs)
      {
         Application.Run(new CaseController(aArgs[0], aArgs[1]));
      }
   }
}
