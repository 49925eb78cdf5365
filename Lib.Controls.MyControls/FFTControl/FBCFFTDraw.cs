// The feedback-canceller curve view and its generator: VAS3000 only creates them (FBCDrawFFT).
namespace Lib.Controls.FFTControl
{
    public class FBCFFTDraw : FFTDrawer
    {
    }

    public class XFBCFFTDataGenerator
    {
    }
}
