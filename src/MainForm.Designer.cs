namespace EaInstaller
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button installButton;
        private System.Windows.Forms.Button exitButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.Button findMtButton;
        private System.Windows.Forms.ListBox mt4ListBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox selectCheckBox;
        private System.Windows.Forms.Label installationComplete;
        private System.Windows.Forms.Label installationCompleteText;
        private System.Windows.Forms.Label notInstalledText;
        private System.Windows.Forms.ListBox notInstalledListBox;
        private System.Windows.Forms.Label notInstalledTextReasonses;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.installButton = new System.Windows.Forms.Button();
            this.exitButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.findMtButton = new System.Windows.Forms.Button();
            this.mt4ListBox = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.selectCheckBox = new System.Windows.Forms.CheckBox();
            this.installationComplete = new System.Windows.Forms.Label();
            this.installationCompleteText = new System.Windows.Forms.Label();
            this.notInstalledText = new System.Windows.Forms.Label();
            this.notInstalledListBox = new System.Windows.Forms.ListBox();
            this.notInstalledTextReasonses = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // installButton
            // 
            this.installButton.Location = new System.Drawing.Point(342, 349);
            this.installButton.Name = "installButton";
            this.installButton.Size = new System.Drawing.Size(77, 23);
            this.installButton.TabIndex = 0;
            this.installButton.Text = "Install";
            this.installButton.UseVisualStyleBackColor = true;
            this.installButton.Click += new System.EventHandler(this.installButton_Click);
            // 
            // exitButton
            // 
            this.exitButton.Location = new System.Drawing.Point(425, 349);
            this.exitButton.Name = "exitButton";
            this.exitButton.Size = new System.Drawing.Size(77, 23);
            this.exitButton.TabIndex = 1;
            this.exitButton.Text = "Cancel";
            this.exitButton.UseVisualStyleBackColor = true;
            this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
            // 
            // findMtButton
            // 
            this.findMtButton.Location = new System.Drawing.Point(97, 349);
            this.findMtButton.Name = "findMtButton";
            this.findMtButton.Size = new System.Drawing.Size(75, 23);
            this.findMtButton.TabIndex = 3;
            this.findMtButton.Text = "Add ...";
            this.findMtButton.UseVisualStyleBackColor = true;
            this.findMtButton.Click += new System.EventHandler(this.findMtButton_Click);
            // 
            // mt4ListBox
            // 
            this.mt4ListBox.FormattingEnabled = true;
            this.mt4ListBox.Location = new System.Drawing.Point(14, 121);
            this.mt4ListBox.Name = "mt4ListBox";
            this.mt4ListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.mt4ListBox.Size = new System.Drawing.Size(491, 212);
            this.mt4ListBox.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(17, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(488, 105);
            this.label1.TabIndex = 4;
            this.label1.Text = resources.GetString("label1.Text");
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // selectCheckBox
            // 
            this.selectCheckBox.AutoSize = true;
            this.selectCheckBox.Location = new System.Drawing.Point(22, 352);
            this.selectCheckBox.Name = "selectCheckBox";
            this.selectCheckBox.Size = new System.Drawing.Size(69, 17);
            this.selectCheckBox.TabIndex = 5;
            this.selectCheckBox.Text = "Select all";
            this.selectCheckBox.UseVisualStyleBackColor = true;
            this.selectCheckBox.CheckedChanged += new System.EventHandler(this.selectCheckBox_CheckedChanged);
            // 
            // installationComplete
            // 
            this.installationComplete.AutoSize = true;
            this.installationComplete.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.installationComplete.Location = new System.Drawing.Point(191, 168);
            this.installationComplete.Name = "installationComplete";
            this.installationComplete.Size = new System.Drawing.Size(133, 16);
            this.installationComplete.TabIndex = 6;
            this.installationComplete.Text = "Installation complete.";
            this.installationComplete.Visible = false;
            this.installationComplete.Click += new System.EventHandler(this.installationComplete_Click);
            // 
            // installationCompleteText
            // 
            this.installationCompleteText.AutoSize = true;
            this.installationCompleteText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.installationCompleteText.Location = new System.Drawing.Point(36, 184);
            this.installationCompleteText.Name = "installationCompleteText";
            this.installationCompleteText.Size = new System.Drawing.Size(445, 15);
            this.installationCompleteText.TabIndex = 7;
            this.installationCompleteText.Text = "If your MetaTrader 4 platform(s) were opened during installation, please restart i" +
    "t.";
            this.installationCompleteText.Visible = false;
            this.installationCompleteText.Click += new System.EventHandler(this.installationCompleteText_Click);
            // 
            // notInstalledText
            // 
            this.notInstalledText.AutoSize = true;
            this.notInstalledText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.notInstalledText.ForeColor = System.Drawing.Color.Red;
            this.notInstalledText.Location = new System.Drawing.Point(36, 103);
            this.notInstalledText.Name = "notInstalledText";
            this.notInstalledText.Size = new System.Drawing.Size(255, 15);
            this.notInstalledText.TabIndex = 7;
            this.notInstalledText.Text = "The following terminals can not be accessed: ";
            this.notInstalledText.Visible = false;
            this.notInstalledText.Click += new System.EventHandler(this.installationCompleteText_Click);
            // 
            // notInstalledListBox
            // 
            this.notInstalledListBox.FormattingEnabled = true;
            this.notInstalledListBox.Location = new System.Drawing.Point(39, 121);
            this.notInstalledListBox.Name = "notInstalledListBox";
            this.notInstalledListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.notInstalledListBox.Size = new System.Drawing.Size(415, 121);
            this.notInstalledListBox.TabIndex = 2;
            this.notInstalledListBox.Visible = false;
            // 
            // notInstalledTextReasonses
            // 
            this.notInstalledTextReasonses.AutoSize = true;
            this.notInstalledTextReasonses.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.notInstalledTextReasonses.ForeColor = System.Drawing.Color.Red;
            this.notInstalledTextReasonses.Location = new System.Drawing.Point(36, 244);
            this.notInstalledTextReasonses.Name = "notInstalledTextReasonses";
            this.notInstalledTextReasonses.Size = new System.Drawing.Size(374, 30);
            this.notInstalledTextReasonses.TabIndex = 7;
            this.notInstalledTextReasonses.Text = "*Please make sure the terminals are closed and you have access to\n the terminal" +
    " folder";
            this.notInstalledTextReasonses.Visible = false;
            this.notInstalledTextReasonses.Click += new System.EventHandler(this.installationCompleteText_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(520, 386);
            this.Controls.Add(this.notInstalledText);
            this.Controls.Add(this.installationCompleteText);
            this.Controls.Add(this.installationComplete);
            this.Controls.Add(this.selectCheckBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.findMtButton);
            this.Controls.Add(this.mt4ListBox);
            this.Controls.Add(this.notInstalledListBox);
            this.Controls.Add(this.notInstalledTextReasonses);
            this.Controls.Add(this.exitButton);
            this.Controls.Add(this.installButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "Obrino EA Installer v1.87";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
