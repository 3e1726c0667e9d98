/*
 * Implements a Windows Forms window that configures and live-monitors one I/O module reached
 * through a CIO object, covering DI counters and latches, analog inputs and analog outputs. The
 * constructor builds the configuration, watchdog and optional comment controls and subscribes to
 * two EventCenter events. Load then reads the firmware, data format, AI enable bits, AI type
 * codes, temperature offsets and AO type/slew into fields and controls. Shown enters a polling
 * loop that refreshes counters, latches, DI, AI and AO until closing clears runFlag. The actived
 * flag is cleared while code sets combo boxes and check boxes, so their change handlers do not
 * send commands back to the module.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using IOModule;
using Utility;
using Protocol;



namespace LANNOTRA
{
    public partial class frmUI6026 : System.Windows.Forms.Form
    {
        #region Window 組件產生器所產生的程式碼 (Window Form Designer generated code)

        private System.ComponentModel.IContainer components = null;

        #endregion


        #region Common Variable

        /// <summary>
        /// Each of the fields below is set or read by at least one method of this form, so changing
        /// a field's type or meaning must be checked against every method that uses it.
        /// </summary>
        bool timerActived = false;

        bool hasWDT = false;

        /// <summary>
        /// Configuration bytes mirrored from ConfigCtrl.GetConfig; btnSetting_Click rewrites only
        /// the low two bits of useFF before writing both back.
        /// </summary>
        byte useTT = 0;
        byte useFF = 0;
        /// <summary>
        /// Set on every AI poll from the low two bits of gIO.FF; the value 2 selects the hex
        /// display in UpdateAI, and any other value selects the engineering display.
        /// </summary>
        short useDataFormat = 0;

        /// <summary>
        /// Name and version of the executing assembly, filled in by the constructor before
        /// InitializeComponent runs.
        /// </summary>
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        bool frmActivated = false;

        #endregion

        #region Internal Variables

        /// <summary>
        /// runFlag keeps RunMonitor looping, and OfflineFlag makes the DI and AO readers skip their
        /// protocol calls.
        /// </summary>
        bool activated = false;
        bool runFlag = false;
        bool OfflineFlag = false;

        byte[] useAoChannelTypeCode = new byte[256];
        byte[] supportAoChannelTypeCode = new byte[256];

        byte[] useAiChannelTypeCode = new byte[256];
        byte[] supportAiChannelTypeCode = new byte[256];

        bool supportParity = false;
        bool supportDelay = false;
        bool supportModbusEngineer = false;
        bool supportSafeValue = false;
        bool supportModuleTypeCode = false;

        float[] realAO = new float[16];
        short[] realAOHex = new short[16];
        float[] offlineAO = new float[16];
        short[] offlineAOHex = new short[16];

        string savePath = string.Empty;

        /// <summary>
        /// Per-channel AI type codes from GetChTypeCode, read by UpdateAI to choose the formatting
        /// for each channel.
        /// </summary>
        short[] channelTypeCode = new short[16];
        short[] useChAOTypeCode = new short[16];
        /// <summary>
        /// channelEnableBit holds 1 for each AI channel enabled by GetChannelStatus, and UpdateAI
        /// reads only those channels. DIEnBit is set to 1 for each DI channel by LoadConfig; any
        /// channel left at 0 is shown as "Disable".
        /// </summary>
        byte[] channelEnableBit = new byte[16];
        byte[] DIEnBit = new byte[16];
        /// <summary>
        /// Guard for the combo box and check box change handlers: it is false while GetChTypeCode
        /// or GetChannelStatus updates those controls, so the programmatic changes send no
        /// commands.
        /// </summary>
        bool actived = false;

        CIO gIO;
        ConfigCtrl ioConfig;
        WDTCtrl wdt;
        iniComment iniCtrl;
        Color onColor, onForeColor, offColor, offForeColor;
        int Firmware = 0;
        /// <summary>
        /// Last AI enable bitmask read by GetChannelStatus, with bit i standing for channel i.
        /// </summary>
        uint channelStatus = 0;

        #endregion

        #region Common Functions

        /// <summary>
        /// The device handle and offline flag must be stored before ConfigID runs, because ConfigID
        /// passes them to the controls it creates. Any exception from setup is raised through
        /// EventCenter instead of escaping the constructor.
        /// </summary>
        public frmUI6026(CIO io, bool ifOffline)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            AssemblyName asmName = asm.GetName();
            assemName = asmName.Name;
            assemVer = asmName.Version.ToString();

            InitializeComponent();
            // These subscriptions are removed in FormClosing; delegate equality compares target
            // and method, so a newly built delegate removes the matching handler.
            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(this.OnConfigEvent);
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(this.OnExceptionMessage);

            try
            {
                onColor = Color.Lime;
                onForeColor = Color.DimGray;
                offColor = Color.FromArgb(0, 64, 0);
                offForeColor = Color.LightGray;
                gIO = io;
                OfflineFlag = ifOffline;

                ConfigID();
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Init UI failed ");
            }
        }

        /// <summary>
        /// Reads the module state into the controls in a fixed order: version, data format, channel
        /// enable status, then the type code, temperature offset and AO type/slew of each of the 16
        /// channels. An exception stops the remaining reads, but the title is still set.
        /// </summary>
        private void frmUI6026_Load(object sender, System.EventArgs e)
        {
            short i = 0;

            try
            {
                LoadVer();
                LoadConfig(gIO);
                GetChannelStatus();

                for (i = 0; i < 16; i++)
                {
                    GetChTypeCode(i);
                    GetChTempOffset(i);
                    GetAOTypeSlew(i);
                }
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at FormLoad");
            }

            // The window title reflects the mode. A remote module shows its firmware as four hex
            // digits plus "[Offline Configuration]", for example Firmware 258 gives "0102". An
            // offline module that is not remote shows no firmware. Any other module shows the
            // firmware alone.
            if (gIO.isRemote)
                this.Text = gIO.module.Aliases + " Firmware[" + String.Format("{0:X4}", Firmware) + "] [Offline Configuration]";
            else
                if (gIO.isOffline && !gIO.isRemote)
                    this.Text = gIO.module.Aliases + " [Offline Configuration]";
                else
                    this.Text = gIO.module.Aliases + " Firmware[" + String.Format("{0:X4}", Firmware) + "]";

            tabMain.SelectedIndex = 0;
        }

        /// <summary>
        /// Polling starts only after the form is shown, because RunMonitor does not return until
        /// runFlag goes false.
        /// </summary>
        private void frmUI6026_Shown(object sender, System.EventArgs e)
        {
            runFlag = true;
            RunMonitor();
        }

        /// <summary>
        /// Clearing runFlag lets the RunMonitor loop end on its next check, and unsubscribing keeps
        /// EventCenter from calling into this form after it closes.
        /// </summary>
        private void frmUI6026_FormClosing(object sender, FormClosingEventArgs e)
        {
            runFlag = false;
            EventCenter.doConfigEvent -= new EventCenter.ConfigEventHandler(this.OnConfigEvent);
            EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(this.OnExceptionMessage);
        }

        private void LoadVer()
        {
            Firmware = gIO.module.Firmware;
        }

        /// <summary>
        /// Maps the low two bits of FF onto the format combo box: 2 selects index 0, and any other
        /// value selects index 1. This matches the item order added in ConfigID. It also marks
        /// every DI channel as enabled, up to diCh.
        /// </summary>
        private void LoadConfig(CIO io)
        {
            if ((io.FF & 0x3) == 2)
                cboDataFormat.SelectedIndex = 0;
            else
                cboDataFormat.SelectedIndex = 1;

            for (int i = 0; i < io.module.diCh; i++)
                DIEnBit[i] = 1;
        }

        private void btnSetting_Click(object sender, System.EventArgs e)
        {
            // Keeps the upper six bits of useFF and sets the low two bits from the combo box. For
            // example, useFF 0x43 with index 0 gives (0x43 & 0xFC) | 2 = 0x42, and with index 1 it
            // gives 0x40.
            useFF = (byte)((useFF & 0xFC) | (cboDataFormat.SelectedIndex == 0 ? 2 : 0));
            ioConfig.SetConfig(useTT, useFF);
        }

        /// <summary>
        /// Runs when EventCenter reports a configuration change. It pulls the new TT/FF bytes from
        /// the config control, then refreshes the format combo box from the module's FF.
        /// </summary>
        private void OnConfigEvent(CIO io)
        {
            ioConfig.GetConfig(ref useTT, ref useFF);
            LoadConfig(io);
        }

        /// <summary>
        /// Every EventCenter exception message is appended to the event list as "title: message".
        /// </summary>
        private void OnExceptionMessage(string message, string title)
        {
            lstEvent.Items.Add(title + ": " + message);
        }

        //- UI6026 config the parameters for operation (Insert @2007/09/11)----------------

        private void ConfigID()
        {
            //for apply product-changed issue
            supportModuleTypeCode = false;

            // These flags are passed to the ConfigCtrl constructor below and decide which options
            // that control supports.
            supportDelay = true;
            supportParity = true;
            supportModbusEngineer = true;

            // Items are added with format 2 first, so combo index 0 stands for format 2 and index
            // 1 for format 0, as LoadConfig and btnSetting_Click assume.
            cboDataFormat.Items.Add(Var.formatString[2]);
            cboDataFormat.Items.Add(Var.formatString[0]);

            // The configuration control goes on the first tab and the watchdog control on the
            // fourth. Both reuse gIO and OfflineFlag, so those fields must be set before this
            // method runs.
            ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
            tabMain.TabPages[0].Controls.Add(ioConfig);
            ioConfig.GetConfig(ref useTT, ref useFF);

            hasWDT = true;
            wdt = new WDTCtrl(gIO, OfflineFlag);
            tabMain.TabPages[3].Controls.Add(wdt);

            // The comment control is added only for a remote module or one with a slot location of
            // zero or more, and only when ru87K is false. It is placed one button height plus 10
            // pixels above btnSetting, and btnSetting is widened to match it.
            if ((gIO.isRemote || gIO.slotLocate >= 0) && !gIO.module.ru87K)
            {
                iniCtrl = new iniComment(gIO);
                tabMain.TabPages[0].Controls.Add(iniCtrl);
                iniCtrl.Location = new Point(btnSetting.Left,btnSetting.Top-btnSetting.Height-10);
                btnSetting.Width = iniCtrl.Width;
                btnSetting.Text = "Write Configurations to I/O Module";
            }

            // When ifDebug is 0, the tab named "tbEvent" is found by a linear scan and removed,
            // which hides the event list from the user.
            if (gIO.ifDebug == 0)
            {
                int i = 0;
                foreach (TabPage tpage in tabMain.TabPages)
                {
                    if (tpage.Name == "tbEvent")
                        break;
                    i++;
                }
                tabMain.TabPages.RemoveAt(i);
            }
        }

        #endregion
        #region User Code

        /// <summary>
        /// Runs on the UI thread, which makes Application.DoEvents necessary: it processes clicks,
        /// repaints and the closing event, which is what eventually clears runFlag. The short
        /// sleeps between groups of reads space out the traffic to the module.
        /// </summary>
        private void RunMonitor()
        {
            while (runFlag)
            {

                UpdateCnt();
                System.Threading.Thread.Sleep(2);
                UpdateDILatch();
                UpdateDI();
                System.Threading.Thread.Sleep(2);
                UpdateAI();
                System.Threading.Thread.Sleep(2);
                UpdateAO();

                Application.DoEvents();
                System.Threading.Thread.Sleep(2);
            }
        }

        #region Digital Input functions

        /// <summary>
        /// Refreshes one counter label for each DI channel up to diCh.
        /// </summary>
        public void UpdateCnt()
        {
            int i = 0;
            
            for (i = 0; i < gIO.module.diCh; i++)
                ReadDICnt(i);
        }

        /// <summary>
        /// Shows the counter value, or "Error" when the protocol returns a nonzero code. When
        /// offline, it sends nothing, leaves the label unchanged and returns 0.
        /// </summary>
        private short ReadDICnt(int chIndex)
        {
            Label[] lbT = new Label[16] { lbCnt0, lbCnt1, lbCnt2, lbCnt3, lbCnt4, lbCnt5, lbCnt6, lbCnt7,
                                      lbCnt8, lbCnt9, lbCnt10,lbCnt11,lbCnt12,lbCnt13,lbCnt14,lbCnt15};
            short shortRes = 0;
            uint count = 0;
            CmdDebug debug;

            debug = new CmdDebug("ReadDICnt");
            if (!OfflineFlag)
            {
                shortRes = DIOProtocol.ReadDICnt(gIO, ref debug, chIndex, ref count);
                if (shortRes == 0)
                    lbT[chIndex].Text = count.ToString();
                else
                    lbT[chIndex].Text = "Error";
            }
            return shortRes;
        }

        private short ClearDICnt(int chIndex)
        {
            short Res = 0;
            CmdDebug debug = new CmdDebug("ClearDICnt");
            if (!OfflineFlag)
            {
                Res = DIOProtocol.ClearDICnt(gIO, ref debug, chIndex);
            }
            return Res;
        }

        /// <summary>
        /// The channel number comes from the clicked button's Tag, so each reset button's Tag must
        /// hold the text of a channel index.
        /// </summary>
        private void ResetDI(object sender, System.EventArgs e)//when button is clicked , reset the DI channel
        {
            short Res = 0;
            short chIndex = 0;

            chIndex = short.Parse(((Button)sender).Tag.ToString());
            Res = ClearDICnt(chIndex);
        }

        private void btnClearLatch_Click(object sender, System.EventArgs e)//Reset the DI latch(each channel)
        {
            if (!OfflineFlag)
            {
                CmdDebug debug = new CmdDebug("ClearDILatch");
                DIOProtocol.ClearDILatch(gIO, ref debug);
            }
        }

        /// <summary>
        /// High and low latch states are read in two separate commands. ReadDILatch takes 1 for the
        /// high latch and 0 for the low latch.
        /// </summary>
        public void UpdateDILatch()
        {
            ReadDIHiLatch();
            ReadDILoLatch();
        }
        /// <summary>
        /// A channel whose DIEnBit is not 1 is passed 15, which SetLatchColor shows as "Disable". A
        /// set high latch is painted red.
        /// </summary>
        private short ReadDIHiLatch()
        {
            short Res = 0;
            Label[] DIL = new Label[16] { lbDIH0, lbDIH1, lbDIH2, lbDIH3, lbDIH4, lbDIH5, lbDIH6, lbDIH7,
                                    lbDIH8, lbDIH9, lbDIH10,lbDIH11,lbDIH12,lbDIH13,lbDIH14,lbDIH15};
            uint readint = 0;
            byte[] readArray = new byte[gIO.module.diCh];
            CmdDebug debug;
            int i = 0;

            debug = new CmdDebug("DIHiLatch");
            if (!OfflineFlag)
            {
                Res = DIOProtocol.ReadDILatch(gIO, ref debug, 1, ref readint, readArray);
                // The loop fills labels from readArray even when Res is nonzero.
                for (i = 0; i < gIO.module.diCh; i++)
                {
                    if (DIEnBit[i] == 1)
                    {
                        SetLatchColor(DIL[i], readArray[i]);
                    }
                    else
                    {
                        SetLatchColor(DIL[i], 15);
                    }
                }
            }
            return Res;
        }
        private short ReadDILoLatch()
        {
            uint readint = 0;
            byte[] readArray = new byte[gIO.module.diCh];
            Label[] DIL = new Label[16] { lbDIL0, lbDIL1, lbDIL2, lbDIL3, lbDIL4, lbDIL5, lbDIL6, lbDIL7,
                                    lbDIL8, lbDIL9, lbDIL10,lbDIL11,lbDIL12,lbDIL13,lbDIL14,lbDIL15};
            short Res = 0;
            CmdDebug debug;
            int i = 0;

            debug = new CmdDebug("DILoLatch");
            if (!OfflineFlag)
            {
                Res = DIOProtocol.ReadDILatch(gIO, ref debug, 0, ref readint, readArray);
                for (i = 0; i < gIO.module.diCh; i++)
                {
                    if (DIEnBit[i] == 1)
                    {
                        SetLatchColor(DIL[i], readArray[i]);
                    }
                    else
                    {
                        SetLatchColor(DIL[i], 15);
                    }
                }
            }
            return Res;
        }
        /// <summary>
        /// State 1 paints red with "1", state 0 paints the off colors with "0", and any other byte
        /// paints gray with "Disable".
        /// </summary>
        private void SetLatchColor(Label di, byte on)
        {
            if (on == 1)
            {
                di.BackColor = Color.Red;
                di.ForeColor = onForeColor;
                di.Text = "1";
            }
            else if (on == 0)
            {
                di.BackColor = offColor;
                di.ForeColor = offForeColor;
                di.Text = "0";
            }
            else
            {
                di.BackColor = Color.Gray;
                di.ForeColor = offForeColor;
                di.Text = "Disable";
            }
        }
        /// <summary>
        /// Online, each enabled channel is painted ON or OFF from readArray and each disabled
        /// channel is shown as "Disable". Offline, only the local buffers are zeroed and the labels
        /// keep their previous text.
        /// </summary>
        public short UpdateDI()
        {
            Label[] DI = new Label[16] { lbDI0, lbDI1, lbDI2, lbDI3, lbDI4, lbDI5, lbDI6, lbDI7,
                                    lbDI8, lbDI9, lbDI10,lbDI11,lbDI12,lbDI13,lbDI14,lbDI15};
            short Res = 0;
            uint readint = 0;
            byte[] readArray = new byte[gIO.module.diCh];
            CmdDebug debug;
            int i = 0;

            debug = new CmdDebug("ReadDI");
            if (!OfflineFlag)
            {
                Res = DIOProtocol.ReadDI(gIO, ref debug, ref readint, readArray);
                for (i = 0; i < gIO.module.diCh; i++)
                {
                    if (DIEnBit[i] == 1)
                    {
                        SetColor(DI[i], readArray[i]);
                    }
                    else
                    {
                        SetColor(DI[i], 15);
                    }
                }
            }
            else
            {
                readint = 0;
                for (i = 0; i < gIO.module.diCh; i++)
                {
                    readArray[i] = 0;
                }
            }
            return Res;

        }
        /// <summary>
        /// State 1 paints the on colors with "ON", state 0 paints the off colors with "OFF", and
        /// any other byte paints gray with "Disable".
        /// </summary>
        private void SetColor(Label di, byte on)
        {
            if (on == 1)
            {
                di.BackColor = onColor;
                di.ForeColor = onForeColor;
                di.Text = "ON";
            }
            else if (on == 0)
            {
                di.BackColor = offColor;
                di.ForeColor = offForeColor;
                di.Text = "OFF";
            }
            else
            {
                di.BackColor = Color.Gray;
                di.ForeColor = offForeColor;
                di.Text = "Disable";
            }
        }
        #endregion

        #region Analog Input functions
        /// <summary>
        /// Reads each AI channel that channelEnableBit marks as enabled and clears the label of any
        /// other channel. The display depends on the data format: format 2 shows the raw value in
        /// four hex digits followed by the value in brackets, with a '+' added for values of zero
        /// or more. Return code 19 appends "[UnderRange]" and code 20 appends "[ExceedRange]". Any
        /// other nonzero code leaves the label unchanged.
        /// </summary>
        public void UpdateAI()
        {
            short ret = 0;
            CmdDebug debug = new CmdDebug("ReadAI");
            float fAI = 0;
            short sAI = 0;

            useDataFormat = (byte)(gIO.FF & 0x3);

            byte ai_ty;
            Label[] txtAI = new Label[16] {txtAI0, txtAI1, txtAI2, txtAI3, txtAI4, txtAI5, txtAI6, txtAI7, 
                                           txtAI8, txtAI9, txtAI10, txtAI11, txtAI12, txtAI13, txtAI14, txtAI15};
            for (short i = 0; i < gIO.module.aiCh; i++)
            {
                ai_ty = (byte)(channelTypeCode[i]);
                if (channelEnableBit[i] == 1)
                {
                    ret = AIProtocol.ReadAI(gIO, ref debug, i, useDataFormat, ai_ty, ref fAI, ref sAI);
                    if (ret == 0)
                    {
                        if (useDataFormat == 2)
                        {
                            if (fAI >= 0)
                            {
                                // Type codes 0x04, 0x05, 0x09, 0x0a and 0x1d use the Float2Str
                                // arguments (2, 4), and every other type uses (3, 3).
                                if (ai_ty == 0x04 || ai_ty == 0x05 || ai_ty == 0x09
                                    || ai_ty == 0x0a || ai_ty == 0x1d)
                                    txtAI[i].Text = sAI.ToString("X4") + " [+" + Utility.Utility.Float2Str(fAI , 2, 4) + "]";
                                else
                                    txtAI[i].Text = sAI.ToString("X4") + " [+" + Utility.Utility.Float2Str(fAI, 3, 3) + "]";
                            }
                            else
                            {
                                if (ai_ty == 0x04 || ai_ty == 0x05 || ai_ty == 0x09
                                    || ai_ty == 0x0a || ai_ty == 0x1d)
                                    txtAI[i].Text = sAI.ToString("X4") + " [" + Utility.Utility.Float2Str(fAI , 2, 4) + "]";
                                else
                                    txtAI[i].Text = sAI.ToString("X4") + " [" + Utility.Utility.Float2Str(fAI, 3, 3) + "]";
                            }
                        }
                        else /* 20070628 Edit D.1 AI Format is Engineer */
                        {
                            if (fAI >= 0)
                            {
                                // In the engineering format with useProtocol of 1 or more, the
                                // reading is shown zero-padded to five digits. The bracketed value
                                // is that reading divided by Var.gMEnginSize for the channel's
                                // type code. In this branch only 0x04, 0x05, 0x09 and 0x0a get the
                                // (2, 4) arguments.
                                if (gIO.useProtocol >= 1)
                                {
                                    if (ai_ty == 0x04 || ai_ty == 0x05 || ai_ty == 0x09 || ai_ty == 0x0a)
                                        txtAI[i].Text = string.Format("{0:00000} [+{1}]", fAI, Utility.Utility.Float2Str(fAI / Var.gMEnginSize[ai_ty], 2, 4));
                                    else
                                        txtAI[i].Text = string.Format("{0:00000} [+{1}]", fAI, Utility.Utility.Float2Str(fAI / Var.gMEnginSize[ai_ty], 3, 3));
                                }
                                else
                                {
                                    if (ai_ty == 0x04 || ai_ty == 0x05 || ai_ty == 0x09 || ai_ty == 0x0a)
                                        txtAI[i].Text = string.Format("+{0}", Utility.Utility.Float2Str(fAI, 2, 4));
                                    else
                                        txtAI[i].Text = string.Format("+{0}", Utility.Utility.Float2Str(fAI, 3, 3));
                                }
                                
                            }
                            else
                            {
                                if (gIO.useProtocol >= 1)
                                {
                                    if (ai_ty == 0x04 || ai_ty == 0x05 || ai_ty == 0x09 || ai_ty == 0x0a)
                                        txtAI[i].Text = string.Format("{0:00000} [{1}]", fAI, Utility.Utility.Float2Str(fAI / Var.gMEnginSize[ai_ty], 2, 4));
                                    else
                                        txtAI[i].Text = string.Format("{0:00000} [{1}]", fAI, fAI / Var.gMEnginSize[ai_ty]);
                                }
                                else{
                                    if (ai_ty == 0x04 || ai_ty == 0x05 || ai_ty == 0x09 || ai_ty == 0x0a)
                                        txtAI[i].Text = string.Format("{0}", Utility.Utility.Float2Str(fAI, 2, 4));
                                    else
                                        txtAI[i].Text = string.Format("{0}", Utility.Utility.Float2Str(fAI, 3, 3));
                                }
                                
                            }
                        }
                    }
                    else
                    {
                        if (ret == 19) /* Under Range */
                        {
                            if (useDataFormat == 2) /* Hex mode */
                            {
                                txtAI[i].Text = sAI.ToString("X4") + " [UnderRange]";
                            }
                            else /* Eng. mode */
                            {
                                txtAI[i].Text = Utility.Utility.Float2Str(fAI, 3, 2) + " [UnderRange]";
                            }
                        }
                        else if (ret == 20) /* Exceed Range */
                        {
                            if (useDataFormat == 2) /* Hex mode */
                            {
                                txtAI[i].Text = sAI.ToString("X4") + " [ExceedRange]";
                            }
                            else /* Eng. mode */
                            {
                                txtAI[i].Text = Utility.Utility.Float2Str(fAI, 3, 2) + " [ExceedRange]";
                            }
                        }
                    }
                }
                else
                {
                    txtAI[i].Text = "";                    
                }
            }
        }

        /// <summary>
        /// Clears actived while it sets the combo box, so ChangeInputRange ignores the resulting
        /// SelectedIndexChanged event. Only type code 0x2A enables the channel's up and down
        /// buttons. The combo item is matched by parsing its second and third characters as hex. If
        /// no item matches, a message box names the missing code.
        /// </summary>
        public short GetChTypeCode(short chIndex)
        {
            short Res = -1;
            bool focus = false;
            Button[] bupT = new Button[16] { bup0, bup1, bup2, bup3, bup4, bup5, bup6, bup7,
                                       bup8, bup9,bup10,bup11,bup12,bup13,bup14,bup15 };
            Button[] bdnT = new Button[16] { bdown0, bdown1, bdown2, bdown3, bdown4, bdown5, bdown6, bdown7,
                                       bdown8, bdown9, bdown10, bdown11, bdown12, bdown13, bdown14,bdown15};
            ComboBox[] cboT = new ComboBox[16] { cboAIT0, cboAIT1, cboAIT2, cboAIT3, cboAIT4, cboAIT5, cboAIT6, cboAIT7,
                                           cboAIT8, cboAIT9, cboAIT10, cboAIT11,cboAIT12, cboAIT13, cboAIT14, cboAIT15};
            byte typeCode = 0;
            CmdDebug debug;
            int j = 0;
            string curType;
            try
            {
                actived = false;
                 debug = new CmdDebug("GetChTypeCode_"+chIndex.ToString());
                Res = Protocol.Protocol.GetChTypeCode(gIO, ref debug, chIndex, ref typeCode);

                if (Res == 0)
                {
                    if (typeCode == 0x2A)
                    {
                        bupT[chIndex].Enabled = true;
                        bdnT[chIndex].Enabled = true;
                    }
                    else
                    {
                        bupT[chIndex].Enabled = false;
                        bdnT[chIndex].Enabled = false;
                    }

                    // Stored even when no combo item matches, so UpdateAI still formats the
                    // channel with this code.
                    channelTypeCode[chIndex] = typeCode;

                    for (j = 0; j < cboT[chIndex].Items.Count; j++)
                    {
                        curType = (string)cboT[chIndex].Items[j];
                        if (System.Convert.ToByte(curType.Substring(1, 2), 16) == typeCode)
                        {
                            cboT[chIndex].SelectedIndex = j;
                            focus = true;
                            break;
                        }
                    }
                    if (!focus)
                        MessageBox.Show(gIO.module.ID + " has no channel AI type code " + String.Format("{0:X2}h", typeCode), "Error");
                }
                actived = true;
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message,"Exception at GetChTypeCode");
            }
            return Res;
        }
        /// <summary>
        /// Online change handler for an AI type combo box; it does nothing while actived is false.
        /// It reads the two hex digits at character positions 1 and 2 of the chosen item. When
        /// channel 0 changes and ckAsCh0 is checked, it writes channel 0's code to every AI
        /// channel. After each successful write it reads the code back, which resyncs the combo box
        /// and channelTypeCode.
        /// </summary>
        private void ChangeInputRange(object sender, System.EventArgs e)
        {
            CmdDebug debug = new CmdDebug("");
            ComboBox[] cboT = new ComboBox[16] { cboAIT0, cboAIT1, cboAIT2, cboAIT3, cboAIT4, cboAIT5, cboAIT6, cboAIT7,
                                           cboAIT8, cboAIT9, cboAIT10, cboAIT11,cboAIT12, cboAIT13, cboAIT14, cboAIT15};
            short chIndex;
            short Res = 0;
            byte typeCode = 0;

            chIndex = Int16.Parse(((ComboBox)sender).Tag.ToString());

            try
            {
                if (actived)
                {
                    if (chIndex == 0 && ckAsCh0.Checked)
                    {
                        typeCode = System.Convert.ToByte(cboT[0].Text.Substring(1, 2), 16);
                        for (chIndex = 0; chIndex < gIO.module.aiCh; chIndex++)
                        {
                            debug = new CmdDebug("SetChTypeCode_" + chIndex.ToString());
                            Res = Protocol.Protocol.SetChTypeCode(gIO, ref debug, chIndex, typeCode);
                            if (Res == 0)
                            {
                                GetChTypeCode(chIndex);
                            }
                        }
                    }
                    else
                    {
                        typeCode = System.Convert.ToByte(cboT[chIndex].Text.Substring(1, 2), 16);
                        debug = new CmdDebug("SetChTypeCode_" + chIndex.ToString());
                        Res = Protocol.Protocol.SetChTypeCode(gIO, ref debug, chIndex, typeCode);
                        if (Res == 0)
                        {
                            GetChTypeCode(chIndex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at SetChTypeCode cmd="+debug.cmd+"rec="+debug.rec);
            }
        }

        /// <summary>
        /// Builds a bitmask from the check boxes, with bit i set for each checked channel i. For
        /// example, ck0 and ck2 checked gives 1 + 4 = 5. The mask is written and then read back, so
        /// the boxes and channelEnableBit reflect the module's actual state.
        /// </summary>
        private void SetChEnStatus(object sender, System.EventArgs e)
        {
            short sRes = 0;
            CheckBox[] ckstatus = new CheckBox[16] { ck0, ck1, ck2, ck3, ck4, ck5, ck6, ck7,
                                               ck8, ck9, ck10,ck11, ck12, ck13, ck14, ck15};
            uint status = 0;
            int index = 0;

            if (actived)
            {
                for (index = 0; index < gIO.module.aiCh; index++)
                {
                    if (ckstatus[index].Checked)
                        status += (uint)(1 << index);
                }
                
                sRes = SetChannelStatus(status);
                GetChannelStatus();
            }
        }
        private short SetChannelStatus(uint status)
        {
            short Res = 0;
            CmdDebug debug = new CmdDebug("SetChannelStatus");
            try
            {
                if (actived)
                {
                    Res = Protocol.Protocol.SetChannelStatus(gIO, ref debug, status);
                }
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at SetChannelStatus");
            }
            return Res;
        }
        
        /// <summary>
        /// Clears actived while setting the check boxes, so SetChEnStatus does not react to them.
        /// toBinary spreads the mask into one byte per AI channel, and the loop treats 1 as
        /// enabled.
        /// </summary>
        private short GetChannelStatus()
        {
            short Res = 0;
            CheckBox[] ckstatus = new CheckBox[16] { ck0, ck1, ck2, ck3, ck4, ck5, ck6, ck7,
                                               ck8, ck9, ck10,ck11, ck12, ck13, ck14, ck15};
            uint status = 0;
            byte[] CStatus = new byte[gIO.module.aiCh];
            CmdDebug debug = new CmdDebug("GetChannelStatus");
            short i = 0;

            try
            {

                actived = false;
                Res = Protocol.Protocol.GetChannelStatus(gIO, ref debug, ref status);
                if (Res == 0)
                {
                    channelStatus = status;
                    Protocol.Protocol.toBinary(channelStatus, gIO.module.aiCh, CStatus);
                    for (i = 0; i < gIO.module.aiCh; i++)
                    {
                        channelEnableBit[i] = CStatus[i];
                        if (CStatus[i] == 1)
                            ckstatus[i].Checked = true;
                        else
                            ckstatus[i].Checked = false;
                    }
                }
                actived = true;
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at GetChannelStatus");
            }

            

            return Res;
        }
        /// <summary>
        /// The offset is handled in tenths: the text is multiplied by 10, raised by one step and
        /// capped at 127, which fits the sbyte sent by SetChTempOffset. For example, "1.5" gives
        /// 15, then 16, and the read-back shows 1.6.
        /// </summary>
        private void UpOffset(object sender, EventArgs e)
        {
            TextBox[] txtOff = new TextBox[16] { txtOff0, txtOff1, txtOff2, txtOff3, txtOff4, txtOff5, txtOff6, txtOff7,
			                                 txtOff8, txtOff9, txtOff10, txtOff11, txtOff12, txtOff13, txtOff14, txtOff15};
            short Res = 0;
            double temp;
            short chIndex = 0;

            chIndex = Int16.Parse(((Button)sender).Tag.ToString());
            

            temp = Utility.Utility.Str2Float(txtOff[chIndex].Text) * 10;
            temp++;
            if (temp >= 127) /* set max upper limit of temperature */
                temp = 127;
            Res = SetChTempOffset(chIndex, (float)temp);

            if (Res == 0)
                Res = GetChTempOffset(chIndex);
        }
        /// <summary>
        /// Mirror of UpOffset: one tenth lower, floored at -128, the sbyte minimum. For example,
        /// "-0.2" gives -2, then -3, and the read-back shows -0.3.
        /// </summary>
        private void DownOffset(object sender, EventArgs e)
        {
            TextBox[] txtOff = new TextBox[16] { txtOff0, txtOff1, txtOff2, txtOff3, txtOff4, txtOff5, txtOff6, txtOff7,
                                             txtOff8, txtOff9, txtOff10, txtOff11, txtOff12, txtOff13, txtOff14, txtOff15};
            short Res = 0;
            double temp;
            short chIndex = 0;

            chIndex = Int16.Parse(((Button)sender).Tag.ToString());

            temp = Utility.Utility.Str2Float(txtOff[chIndex].Text) * 10;
            temp--;
            if (temp <= -128) /* set min lower limit of temperature */
                temp = -128;
            Res = SetChTempOffset(chIndex, (float)temp);

            if (Res == 0)
                Res = GetChTempOffset(chIndex);
        }
        /// <summary>
        /// The module reports the offset as a signed byte in tenths, which is divided by 10 for
        /// display, so the shown range is -12.8 to 12.7.
        /// </summary>
        public short GetChTempOffset(short chIndex)
        {
            TextBox[] txtOff = new TextBox[16] { txtOff0, txtOff1, txtOff2, txtOff3, txtOff4, txtOff5, txtOff6, txtOff7,
                                             txtOff8, txtOff9, txtOff10, txtOff11, txtOff12, txtOff13, txtOff14, txtOff15};
            short Res = 0;
            sbyte offset = 0;
            CmdDebug debug = new CmdDebug("GetChTempOffset_" + chIndex.ToString());

            Res = Protocol.Protocol.GetChTempOffset(gIO, ref debug, chIndex, ref offset);
            if (Res == 0)
                txtOff[chIndex].Text = Utility.Utility.Float2Str(offset / 10f, 1, 1);
            return Res;
        }
        private short SetChTempOffset(short chIndex, float offset)
        {
            CmdDebug debug = new CmdDebug("SetChTempOffset_" + chIndex.ToString());

            // Rounds to the nearest whole tenth before narrowing to sbyte. The callers clamp to
            // the range -128 to 127 first.
            return Protocol.Protocol.SetChTempOffset(gIO, ref debug, chIndex, (sbyte)Math.Round(offset));
        }

        #endregion

        #region Analog Output functions

        /// <summary>
        /// On success it stores the AO type code in useChAOTypeCode and shows the type in two hex
        /// digits alongside the slew value.
        /// </summary>
        public short GetAOTypeSlew(short chIndex)
        {
            Label[] lbT = new Label[16] { lbAOType0, lbAOType1, lbAOType2, lbAOType3, lbAOType4, lbAOType5, lbAOType6, lbAOType7,
                                      lbAOType8, lbAOType9, lbAOType10, lbAOType11, lbAOType12, lbAOType13, lbAOType14, lbAOType15};
            short Res = 0;
            byte type = 0;
            byte slew = 0;
            CmdDebug debug = new CmdDebug("GetAOTypeSlew_" + chIndex.ToString());

            Res = Protocol.Protocol.GetAOTypeSlew(gIO, ref debug, chIndex, ref type, ref slew);
            if (Res == 0)
            {
                useChAOTypeCode[chIndex] = type;
                lbT[chIndex].Text = String.Format("Type [{0:X2}]  Slew {1}", type, slew);
            }
            return Res;
        }

        /// <summary>
        /// Online only, it reads each AO channel up to aoCh into realAO and realAOHex. It shows the
        /// raw value in four hex digits with the converted value in brackets, or "Error" on a
        /// nonzero return.
        /// </summary>
        public void UpdateAO()
        {
            Label[] lbT = new Label[16] { lbAO0, lbAO1, lbAO2, lbAO3, lbAO4, lbAO5, lbAO6, lbAO7,
                                      lbAO8, lbAO9, lbAO10, lbAO11, lbAO12, lbAO13, lbAO14, lbAO15};
            CmdDebug debug = new CmdDebug("ReadAO");

            if (!OfflineFlag)
            {
                for (short i = 0; i < gIO.module.aoCh; i++)
                {
                    if (AOProtocol.ReadAO(gIO, ref debug, i, ref realAO[i], ref realAOHex[i]) == 0)
                        lbT[i].Text = realAOHex[i].ToString("X4") + " [" + Utility.Utility.Float2Str(realAO[i], 2, 3) + "]";
                    else
                        lbT[i].Text = "Error";
                }
            }
        }

        #endregion
        #endregion
    }
}
