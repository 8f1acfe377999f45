namespace Norbefen.ESignal.Plugin.Views
{
    partial class SigninForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button closeWindowButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.WebBrowser webBrowserControl;

        private void InitializeComponent()
        {
            this.closeWindowButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.webBrowserControl = new System.Windows.Forms.WebBrowser();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // closeWindowButton
            // 
            this.closeWindowButton.Location = new System.Drawing.Point(652, 628);
            this.closeWindowButton.Name = "closeWindowButton";
            this.closeWindowButton.Size = new System.Drawing.Size(109, 23);
            this.closeWindowButton.TabIndex = 2;
            this.closeWindowButton.Text = "Close Window";
            this.closeWindowButton.UseVisualStyleBackColor = true;
            this.closeWindowButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.webBrowserControl);
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(790, 600);
            this.panel1.TabIndex = 3;
            // 
            // webBrowserControl
            // 
            this.webBrowserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowserControl.Location = new System.Drawing.Point(0, 0);
            this.webBrowserControl.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserControl.Name = "webBrowserControl";
            this.webBrowserControl.Size = new System.Drawing.Size(760, 600);
            this.webBrowserControl.TabIndex = 0;
            // 
            // SigninForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(814, 662);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.closeWindowButton);
            this.Name = "SigninForm";
            this.Text = "SigninForm";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
