/*
 * A panel that hands painting to a SampleViewerRenderer and passes it the panel's current Bounds
 * on each paint. Colors is stored in the renderer without a repaint, so callers refresh
 * afterwards.
 */
namespace UITestingFramework {
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;
  public class SampleViewer : Panel {
    private SampleViewerRenderer _Renderer;
    
    public SampleViewer() {
      _Renderer = new SampleViewerRenderer();
    }
    
    protected override void OnPaint(PaintEventArgs ea) {
      base.OnPaint(ea);
      _Renderer.Bounds = Bounds;
      _Renderer.Paint(ea.Graphics);
    }

    public ColorCollection Colors {
      get {
        return _Renderer.Colors;
      }
      set {
        _Renderer.Colors = value;
      }
    }
  }
}
