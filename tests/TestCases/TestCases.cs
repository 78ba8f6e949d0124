namespace TestCases
{
   using System;
   using UITestingFramework;
   using SampleCases;

   /// <summary>
   /// A category whose name holds "Attribute" before its end.
   /// </summary>
   public class AttributeGridAttribute : Attribute
   {
   }

   /// <summary>
   /// Types whether it runs in batch mode, so a Verify All run differs from its master.
   /// </summary>
   [AttributeGrid]
   public class Case0001Batch : SampleCase, IBatchMode
   {
      private bool _BatchMode;

      public bool BatchMode
      {
         get { return _BatchMode; }
         set { _BatchMode = value; }
      }

      protected override void Test()
      {
         TypeText("Batch mode " + _BatchMode);
      }
   }

   public class Case0002Plain : SampleCase
   {
      protected override void Test()
      {
         TypeText("Plain");
      }
   }
}
