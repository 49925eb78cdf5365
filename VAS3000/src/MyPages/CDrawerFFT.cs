/*
 * Turns the EQ settings held in the shared CVASData model into curves on an FFTDrawer control. For
 * each EQ band, a draw method picks the band's real parameters or a flat set, based on its
 * eq_byPass flag, and passes them to one XChannelFFTDataGenerator with setEQParam. It then calls
 * setFFTAdapter or setFFTAdapter_withEqindex, followed by Redraw. The plain, 40D and PXE variants
 * differ only in which channel-edit record and which paramOf* methods they read. The _witheqindex
 * forms update a single band instead of all of them.
 */
using Lib.Controls;
using Lib.Controls.FFTControl;
using System.Diagnostics;
using System.Windows;
using VAS3000.Adapter;

namespace VAS3000.MyPages
{
    class CDrawerFFT
    {
        FFTDrawer fftControl;
        /// <summary>
        /// One generator lives as long as the drawer and is reused by every draw call.
        /// </summary>
        XChannelFFTDataGenerator chanlDataGenerator;
        public CDrawerFFT(int dEqNum,FFTDrawer fft) // dEqNum：各设备eq的数量
        {
            if (fft == null)
            {
                Debug.WriteLine("FFTDrawer is null @@@@@@@@@");
                MessageBox.Show("fftDrawer cannot be null");
            }
            fftControl = fft;
            chanlDataGenerator = new XChannelFFTDataGenerator(10);
        }

        /// <summary>
        /// Updates every band of channel chindex except the last three: with CEQNumber 10 the loop
        /// covers indices 0 to 6. When CEQNumber is 3 or less, no band is updated and only the
        /// adapter refresh and Redraw run.
        /// </summary>
        public void drawEQ(int chindex)
        {
            int numOfEQLine = fftControl.CEQNumber;
            // With multi-line support no band parameters are pushed here; the method then only
            // refreshes the adapter and redraws.
            if (!fftControl.isSupportMutiLine)
            {
                for (int i = 0; i < numOfEQLine - 3; i ++)
                {
                    byte byPass;
                    byPass = CVASData.mCVASData.m_ChanelEdit[chindex].m_eqEdit[i].eq_byPass;

                    // Channel 4 is pinned: bands 0 and 1 are always active and every other band is
                    // bypassed. The forced flag is written back into the shared model, so later
                    // reads of that channel see the same state.
                    if (chindex == 4)
                    {
                        if (i >= 0 && i < 2)
                            byPass = 0; //lowpass highpass
                        else
                            byPass = 1;
                        CVASData.mCVASData.m_ChanelEdit[chindex].m_eqEdit[i].eq_byPass = byPass;
                    }
                    // eq_byPass 0 draws the band's real curve; any other value draws a flat curve
                    // in the same slot, so band index i keeps its position.
                    if (byPass == 0)
                        chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOfEQ(i, chindex), i, fftControl);
                    else
                        chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOfFlatEQ(i, chindex), i, fftControl);
                }
            }
            chanlDataGenerator.setFFTAdapter(fftControl);
            fftControl.Redraw();
        }

        /// <summary>
        /// Same as drawEQ, but for the 40D channel-edit record. It covers all CEQNumber bands and
        /// applies no pinned-channel rule.
        /// </summary>
        public void draw40DEQ()
        {
            int numOfEQLine = fftControl.CEQNumber;
            if (!fftControl.isSupportMutiLine)
            {
                for (int i = 0; i < numOfEQLine; i++)
               {
                    byte byPass = CVASData.mCVASData.m_40DChanelEdit.m_eqEdit[i].eq_byPass;
                    if (byPass == 0)
                        chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOf40DEQ(i), i, fftControl);
                    else
                        chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOf40DFlatEQ(i), i, fftControl);
                }
            }
            chanlDataGenerator.setFFTAdapter(fftControl);
            fftControl.Redraw();
        }

        /// <summary>
        /// PXE counterpart of draw40DEQ, reading m_PXEChanelEdit and the PXE parameter methods.
        /// </summary>
        public void drawPXEEQ()
        {
            int numOfEQLine = fftControl.CEQNumber;
            if (!fftControl.isSupportMutiLine)
            {
                for (int i = 0; i < numOfEQLine; i++)
                {
                    byte byPass = CVASData.mCVASData.m_PXEChanelEdit.m_eqEdit[i].eq_byPass;
                    if (byPass == 0)
                        chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOfPXEEQ(i), i, fftControl);
                    else
                        chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOfPXEFlatEQ(i), i, fftControl);
                }
            }
            chanlDataGenerator.setFFTAdapter(fftControl);
            fftControl.Redraw();
        }

        /// <summary>
        /// Updates only band eindex of channel chindex and passes eindex to
        /// setFFTAdapter_withEqindex. eindex must be a valid index into that channel's m_eqEdit, or
        /// the lookup throws.
        /// </summary>
        public void drawEQ_witheqindex(int chindex,int eindex) //normal
        {
            Debug.WriteLine("drawEQ chindex is    {0}-----------------------------------", chindex);
            if (!fftControl.isSupportMutiLine)
            {
                int i = eindex;  //判断是否选中
                byte byPass;
                byPass = CVASData.mCVASData.m_ChanelEdit[chindex].m_eqEdit[i].eq_byPass;
                // Same channel-4 pinning as drawEQ, so selecting band 5 on channel 4 stores and
                // draws it as bypassed.
                if (chindex == 4)
                {
                    if (i >= 0 && i < 2)
                        byPass = 0; //lowpass highpass
                    else
                        byPass = 1;
                    CVASData.mCVASData.m_ChanelEdit[chindex].m_eqEdit[i].eq_byPass = byPass;
                }
                if (byPass == 0)
                {
                    chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOfEQ(i, chindex), i, fftControl);
                }
                else
                {
                    chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOfFlatEQ(i, chindex), i, fftControl);
                }
            }
            chanlDataGenerator.setFFTAdapter_withEqindex(fftControl,eindex);
            fftControl.Redraw();
        }

        /// <summary>
        /// Single-band form of draw40DEQ. eindex is used to read the bypass flag, as the band slot
        /// for setEQParam, and for the adapter.
        /// </summary>
        public void draw40DEQ_witheqindex(int eindex) // 40D
        {
            if (!fftControl.isSupportMutiLine)
            {
                int i = eindex;  //判断选中eq
                byte byPass = CVASData.mCVASData.m_40DChanelEdit.m_eqEdit[i].eq_byPass;
                if (byPass == 0)
                    chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOf40DEQ(i), i, fftControl);
                else
                    chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOf40DFlatEQ(i), i, fftControl);
            }
            chanlDataGenerator.setFFTAdapter_withEqindex(fftControl, eindex);
            fftControl.Redraw();
        }

        /// <summary>
        /// Single-band form of drawPXEEQ, with the same eindex rules as draw40DEQ_witheqindex.
        /// </summary>
        public void drawPXEEQ_witheqindex(int eindex) //PXE
        {
            if (!fftControl.isSupportMutiLine)
            {
                int i = eindex;  //选中eq index
                byte byPass = CVASData.mCVASData.m_PXEChanelEdit.m_eqEdit[i].eq_byPass;
                if (byPass == 0)
                    chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOfPXEEQ(i), i, fftControl);
                else
                    chanlDataGenerator.setEQParam(CVASData.mCVASData.paramOfPXEFlatEQ(i), i, fftControl);
            }
            chanlDataGenerator.setFFTAdapter_withEqindex(fftControl, eindex);
            fftControl.Redraw();
        }
    }
}
