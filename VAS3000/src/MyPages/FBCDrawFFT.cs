/*
 * Holds an FBCFFTDraw control and an XFBCFFTDataGenerator, both set up by the constructor, which
 * reports a null control through a debug line and a message box.
 */
using Lib.Controls;
using Lib.Controls.FFTControl;
using System.Diagnostics;
using System.Windows;
using VAS3000.Adapter;

namespace VAS3000.MyPages
{
    class FBCDrawFFT
    {
        FBCFFTDraw fftControl;
        XFBCFFTDataGenerator FBCFFTGenerator;
        public FBCDrawFFT(FBCFFTDraw fft)
        {
            if (fft == null)
            {
                Debug.WriteLine("FFTDrawer is null @@@@@@@@@");
                MessageBox.Show("fftDrawer cannot be null");
            }
            fftControl = fft;
            FBCFFTGenerator = new XFBCFFTDataGenerator();
        }

        public void drawEQ()
        {

        }


    }
}
