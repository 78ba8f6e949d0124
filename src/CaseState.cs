/*
 * Base for per-case state. It holds a test object and calls the AfterSetTestObject hook on every
 * assignment. ExtractTestValues and both serialization members do nothing here and are left for
 * subclasses.
 */
namespace UITestingFramework {
  using System;
  using System.Runtime;
  using System.Runtime.Serialization;
  using System.Runtime.Serialization.Formatters.Soap;
  [Serializable()]
  public class CaseState : ISerializable {
    #region Private members
    private object _TestObject;
    #endregion

    #region Constructor
    public CaseState() {
    }

    public virtual void ExtractTestValues() {
    }

    protected virtual void AfterSetTestObject() {
    }

    public object TestObject {
      get { return _TestObject; }
      set { 
       _TestObject = value;
        AfterSetTestObject();
      }
    }
    #endregion

    #region ISerializable
    // Deserialization constructor.
    protected CaseState(SerializationInfo aInfo, StreamingContext aContext) {
    }
    

    /// <summary>
    /// Writes nothing, so _TestObject is not serialized unless a subclass adds it.
    /// </summary>
    public virtual void GetObjectData(SerializationInfo aInfo, StreamingContext aContext) {
    }
    #endregion
  }
}
