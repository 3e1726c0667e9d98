// Designer part of frmUI6026: the controls and their layout. The sixteen channel rows are laid out
// in loops; each control named in frmUI6026.cs is set into its field of the same name.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

#pragma warning disable 0649 // the controls are set into their fields by AddControl

namespace LANNOTRA
{
    partial class frmUI6026
    {
        private TabControl tabMain;
        private ComboBox cboDataFormat;
        private Button btnSetting, btnClearLatch;
        private CheckBox ckAsCh0;
        private ListBox lstEvent;
        private Label lbDI0, lbDI1, lbDI2, lbDI3, lbDI4, lbDI5, lbDI6, lbDI7, lbDI8, lbDI9, lbDI10, lbDI11, lbDI12, lbDI13, lbDI14, lbDI15;
        private Label lbDIH0, lbDIH1, lbDIH2, lbDIH3, lbDIH4, lbDIH5, lbDIH6, lbDIH7, lbDIH8, lbDIH9, lbDIH10, lbDIH11, lbDIH12, lbDIH13, lbDIH14, lbDIH15;
        private Label lbDIL0, lbDIL1, lbDIL2, lbDIL3, lbDIL4, lbDIL5, lbDIL6, lbDIL7, lbDIL8, lbDIL9, lbDIL10, lbDIL11, lbDIL12, lbDIL13, lbDIL14, lbDIL15;
        private Label lbCnt0, lbCnt1, lbCnt2, lbCnt3, lbCnt4, lbCnt5, lbCnt6, lbCnt7, lbCnt8, lbCnt9, lbCnt10, lbCnt11, lbCnt12, lbCnt13, lbCnt14, lbCnt15;
        private Label txtAI0, txtAI1, txtAI2, txtAI3, txtAI4, txtAI5, txtAI6, txtAI7, txtAI8, txtAI9, txtAI10, txtAI11, txtAI12, txtAI13, txtAI14, txtAI15;
        private Label lbAOType0, lbAOType1, lbAOType2, lbAOType3, lbAOType4, lbAOType5, lbAOType6, lbAOType7, lbAOType8, lbAOType9, lbAOType10, lbAOType11, lbAOType12, lbAOType13, lbAOType14, lbAOType15;
        private Label lbAO0, lbAO1, lbAO2, lbAO3, lbAO4, lbAO5, lbAO6, lbAO7, lbAO8, lbAO9, lbAO10, lbAO11, lbAO12, lbAO13, lbAO14, lbAO15;
        private ComboBox cboAIT0, cboAIT1, cboAIT2, cboAIT3, cboAIT4, cboAIT5, cboAIT6, cboAIT7, cboAIT8, cboAIT9, cboAIT10, cboAIT11, cboAIT12, cboAIT13, cboAIT14, cboAIT15;
        private CheckBox ck0, ck1, ck2, ck3, ck4, ck5, ck6, ck7, ck8, ck9, ck10, ck11, ck12, ck13, ck14, ck15;
        private TextBox txtOff0, txtOff1, txtOff2, txtOff3, txtOff4, txtOff5, txtOff6, txtOff7, txtOff8, txtOff9, txtOff10, txtOff11, txtOff12, txtOff13, txtOff14, txtOff15;
        private Button bup0, bup1, bup2, bup3, bup4, bup5, bup6, bup7, bup8, bup9, bup10, bup11, bup12, bup13, bup14, bup15;
        private Button bdown0, bdown1, bdown2, bdown3, bdown4, bdown5, bdown6, bdown7, bdown8, bdown9, bdown10, bdown11, bdown12, bdown13, bdown14, bdown15;

        private void InitializeComponent()
        {
            string[] aiTypes = new string[] { "[04] -1~+1 V", "[05] -2.5~+2.5 V", "[07] +4~+20 mA", "[08] -10~+10 V",
                                              "[09] -5~+5 V", "[0D] -20~+20 mA", "[2A] -50~+150 C" };
            this.SuspendLayout();
            AddControl<TabControl>(this, "tabMain", "", 0, 0, 0).Dock = DockStyle.Fill;
            TabPage tbConfig = AddControl<TabPage>(tabMain, "tbConfig", "Configuration", 0, 0, 0);
            TabPage tbDI = AddControl<TabPage>(tabMain, "tbDI", "DI", 0, 0, 0);
            TabPage tbAI = AddControl<TabPage>(tabMain, "tbAI", "AI", 0, 0, 0);
            TabPage tbAO = AddControl<TabPage>(tabMain, "tbAO", "AO", 0, 0, 0);
            AddControl<ListBox>(AddControl<TabPage>(tabMain, "tbEvent", "Event", 0, 0, 0), "lstEvent", "", 0, 0, 0).Dock = DockStyle.Fill;

            AddControl<Label>(tbConfig, "", "Data Format", 10, 180, 200);
            AddControl<ComboBox>(tbConfig, "cboDataFormat", "", 10, 205, 200).DropDownStyle = ComboBoxStyle.DropDownList;
            AddControl<Button>(tbConfig, "btnSetting", "Setting", 10, 290, 200).Click += new EventHandler(this.btnSetting_Click);
            btnSetting.Height = 30;

            AddControl<Label>(tbDI, "", "DI", 60, 10, 75);
            AddControl<Label>(tbDI, "", "High Latch", 140, 10, 75);
            AddControl<Label>(tbDI, "", "Low Latch", 220, 10, 75);
            AddControl<Label>(tbDI, "", "Counter", 300, 10, 75);
            AddControl<Button>(tbDI, "btnClearLatch", "Clear Latch", 440, 35, 100).Click += new EventHandler(this.btnClearLatch_Click);
            AddControl<Label>(tbAI, "", "Enable", 10, 10, 55);
            AddControl<Label>(tbAI, "", "Type", 70, 10, 150);
            AddControl<Label>(tbAI, "", "Reading", 230, 10, 200);
            AddControl<Label>(tbAI, "", "Offset", 440, 10, 100);
            AddControl<CheckBox>(tbAI, "ckAsCh0", "Set all channels as Ch0", 10, 425, 250);
            AddControl<Label>(tbAO, "", "Type and slew", 60, 135, 150);
            AddControl<Label>(tbAO, "", "Output", 220, 135, 200);

            for (int i = 0; i < 16; i++)
            {
                int y = 35 + i * 24;
                AddControl<Label>(tbDI, "", "DI" + i, 10, y, 45);
                AddControl<Label>(tbDI, "lbDI" + i, "", 60, y, 70);
                AddControl<Label>(tbDI, "lbDIH" + i, "", 140, y, 70);
                AddControl<Label>(tbDI, "lbDIL" + i, "", 220, y, 70);
                AddControl<Label>(tbDI, "lbCnt" + i, "", 300, y, 70);
                Button btnReset = AddControl<Button>(tbDI, "btnReset" + i, "Reset", 375, y, 55);
                btnReset.Tag = i;
                btnReset.Click += new EventHandler(this.ResetDI);

                AddControl<CheckBox>(tbAI, "ck" + i, "AI" + i, 10, y, 55).CheckedChanged += new EventHandler(this.SetChEnStatus);
                ComboBox cboAIT = AddControl<ComboBox>(tbAI, "cboAIT" + i, "", 70, y, 150);
                cboAIT.DropDownStyle = ComboBoxStyle.DropDownList;
                cboAIT.Items.AddRange(aiTypes);
                cboAIT.Tag = i;
                cboAIT.SelectedIndexChanged += new EventHandler(this.ChangeInputRange);
                AddControl<Label>(tbAI, "txtAI" + i, "", 230, y, 200);
                AddControl<TextBox>(tbAI, "txtOff" + i, "", 440, y, 50);
                Button bup = AddControl<Button>(tbAI, "bup" + i, "+", 495, y, 30);
                bup.Tag = i;
                bup.Click += new EventHandler(this.UpOffset);
                Button bdown = AddControl<Button>(tbAI, "bdown" + i, "-", 530, y, 30);
                bdown.Tag = i;
                bdown.Click += new EventHandler(this.DownOffset);

                AddControl<Label>(tbAO, "", "AO" + i, 10, 130 + y, 45);
                AddControl<Label>(tbAO, "lbAOType" + i, "", 60, 130 + y, 150);
                AddControl<Label>(tbAO, "lbAO" + i, "", 220, 130 + y, 200);
            }

            this.ClientSize = new Size(600, 600);
            this.Name = "frmUI6026";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.frmUI6026_Load);
            this.Shown += new EventHandler(this.frmUI6026_Shown);
            this.FormClosing += new FormClosingEventHandler(this.frmUI6026_FormClosing);
            this.ResumeLayout(false);
        }

        private T AddControl<T>(Control parent, string name, string text, int x, int y, int width) where T : Control, new()
        {
            T control = new T();
            control.Name = name;
            control.Text = text;
            control.SetBounds(x, y, width, 22);
            FieldInfo field = GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null)
                field.SetValue(this, control);
            parent.Controls.Add(control);
            return control;
        }
    }
}
