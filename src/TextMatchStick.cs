/*
 * Compares the Text of Object1 and Object2, read through IText, with ordinal string equality, so
 * two null texts match. It logs a value match or mismatch with both texts and IText as the type.
 */
namespace UITestingFramework {
  using System;

  public class TextMatchStick : PropertyValueMatchStick {
    #region Methods
    protected override bool InternalMatches() {
      string lText1 = ((IText)Object1).Text;
      string lText2 = ((IText)Object2).Text;
      bool lResult = lText1 == lText2;
      if (lResult) {
        MatchLog.ValueMatch(GetName(), Object1, Object2, lText1, lText2, PropertyValueType);
      } else {
        MatchLog.ValueMismatch(GetName(), Object1, Object2, lText1, lText2, PropertyValueType);
      }
      return lResult;
    }
    #endregion

    #region Override
    public override Type PropertyValueType {
      get {
        return typeof(IText);
      }
    }
    #endregion
  }
}
