/*
 * Supplies four status images. Each is loaded from an embedded bitmap the first time its property
 * is read and is kept in a static field after that. LoadImage makes the colour of the bottom-left
 * pixel transparent throughout the image.
 */
namespace UITestingFramework {
  using System;
  using System.Drawing;
  using System.Reflection;

  public sealed class CaseStatusIcons {
    private static Image _NoMaster;
    private static Image _NoVerify;
    private static Image _Failed;
    private static Image _Passed;

    private static Image LoadImage(string aImageName) {
      Bitmap lResult = null;
      try {
        // The resource name is the namespace prefix, the class name and the file name. If the
        // resource is not found, the stream is null, and the Bitmap constructor then throws an
        // ArgumentException that the catch below handles.
        System.IO.Stream lStream = typeof(CaseStatusIcons).Assembly.GetManifestResourceStream(@"UITestingFramework.CaseStatusIcons." + aImageName);
        lResult = new Bitmap(lStream);
        // Pixel (0, Height - 1) is the bottom-left corner. Every pixel of that colour becomes
        // transparent, so a white corner also clears any white inside the image.
        Color lMakeTransparentColor = lResult.GetPixel(0, lResult.Height - 1);
        lResult.MakeTransparent(lMakeTransparentColor);
      } catch (ArgumentException e) {
        string lHistory = "\r\n\r\nMelsaVo:\r\nWhen renaming the assembly TestingFramework to another name, update the prefix under which the case images can be found in the assembly: GetManifestResourceStream(MyNewDefaultNamespace.CaseStatusIcons.\" + aImageName)";
        // Rethrows with a hint about the resource prefix added to the original message.
        throw new ArgumentException(e.Message + lHistory);
      }
      return lResult;
    }
    
    /// <summary>
    /// A load that throws leaves the field null, so the next read tries again.
    /// </summary>
    public static Image NoMaster {
      get {
        if (_NoMaster == null) {
          _NoMaster = LoadImage("NoMaster.bmp");
        }
        return _NoMaster;
      }
      
    }
    public static Image NoVerify {
      get {
        if (_NoVerify == null) {
          _NoVerify = LoadImage("NoVerify.bmp");
        }
        return _NoVerify;
      }
      
    }
    public static Image Failed {
      get {
        if (_Failed == null) {
          _Failed = LoadImage("Failed.bmp");
        }
        return _Failed;
      }
      
    }
    public static Image Passed {
      get {
        if (_Passed == null) {
          _Passed = LoadImage("Passed.bmp");
        }
        return _Passed;
      }
      
    }
    
    public CaseStatusIcons() {
    }
  }
}
