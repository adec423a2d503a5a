/*
 * Builds a fixed-size dark dialog with four controls for settings held in two config objects. Open
 * fills the controls, blocks in ShowDialog, and reads the controls back only when the result is
 * OK. OK and Cancel end the modal loop through their DialogResult values, and Enter and Escape
 * reach them through AcceptButton and CancelButton.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorvaTro
{
    /// <summary>
    /// Modal settings dialog. OK copies the values back into both settings objects and saves them;
    /// Cancel changes nothing.
    /// </summary>
    public class PropertiesForm : Form
    {
        private IContainer components;
        private CheckBox checkBoxAutoHide;
        private CheckBox checkBoxShowNotInstalled;
        private CheckBox checkBoxShowBalloon;
        private Label labelWaitTime;
        private NumericUpDown numericUpDownWaitTime;
        private Button buttonOk;
        private Button buttonCancel;

        public PropertiesForm()
        {
            InitializeComponent();
        }

        public void Open(ref SSMConfig ssmConfig, ref STSConfig stsConfig)
        {
            checkBoxAutoHide.Checked = ssmConfig.AutoHide;
            checkBoxShowNotInstalled.Checked = stsConfig.ShowNotInstalled;
            checkBoxShowBalloon.Checked = stsConfig.ShowBalloon;
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside its Minimum and
            // Maximum, which come from the resources. A stored WaitTime outside that range fails
            // here, before the dialog opens.
            numericUpDownWaitTime.Value = stsConfig.WaitTime;
            if (ShowDialog() == DialogResult.OK)
            {
                ssmConfig.AutoHide = checkBoxAutoHide.Checked;
                stsConfig.ShowNotInstalled = checkBoxShowNotInstalled.Checked;
                stsConfig.ShowBalloon = checkBoxShowBalloon.Checked;
                // The control holds a decimal, so it is cast back to the int that WaitTime stores.
                stsConfig.WaitTime = (int)numericUpDownWaitTime.Value;
                ConfigFileHandler.Write(ref ssmConfig, ref stsConfig);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(PropertiesForm));
            checkBoxAutoHide = new CheckBox();
            checkBoxShowNotInstalled = new CheckBox();
            checkBoxShowBalloon = new CheckBox();
            labelWaitTime = new Label();
            numericUpDownWaitTime = new NumericUpDown();
            buttonOk = new Button();
            buttonCancel = new Button();
            ((ISupportInitialize)numericUpDownWaitTime).BeginInit();
            SuspendLayout();
            // checkBoxAutoHide
            resources.ApplyResources(checkBoxAutoHide, "checkBoxAutoHide");
            checkBoxAutoHide.Name = "checkBoxAutoHide";
            // checkBoxShowNotInstalled
            resources.ApplyResources(checkBoxShowNotInstalled, "checkBoxShowNotInstalled");
            checkBoxShowNotInstalled.Name = "checkBoxShowNotInstalled";
            // checkBoxShowBalloon
            resources.ApplyResources(checkBoxShowBalloon, "checkBoxShowBalloon");
            checkBoxShowBalloon.Name = "checkBoxShowBalloon";
            // labelWaitTime
            resources.ApplyResources(labelWaitTime, "labelWaitTime");
            labelWaitTime.Name = "labelWaitTime";
            // numericUpDownWaitTime
            resources.ApplyResources(numericUpDownWaitTime, "numericUpDownWaitTime");
            numericUpDownWaitTime.Name = "numericUpDownWaitTime";
            // buttonOk
            resources.ApplyResources(buttonOk, "buttonOk");
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.Name = "buttonOk";
            buttonOk.UseVisualStyleBackColor = false;
            // buttonCancel
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = false;
            // PropertiesForm
            resources.ApplyResources(this, "$this");
            AcceptButton = buttonOk;
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(64, 64, 64);
            CancelButton = buttonCancel;
            Controls.Add(checkBoxAutoHide);
            Controls.Add(checkBoxShowNotInstalled);
            Controls.Add(checkBoxShowBalloon);
            Controls.Add(labelWaitTime);
            Controls.Add(numericUpDownWaitTime);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            ForeColor = Color.Silver;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PropertiesForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ((ISupportInitialize)numericUpDownWaitTime).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
