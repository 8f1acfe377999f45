using System.Windows.Forms;

namespace TradingAPITestRunner
{
    public partial class EventLogWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ListBox eventsListBox;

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
            eventsListBox = new ListBox();
            SuspendLayout();
            // 
            // eventsListBox
            // 
            eventsListBox.Dock = DockStyle.Fill;
            eventsListBox.DrawMode = DrawMode.OwnerDrawFixed;
            eventsListBox.DrawItem += EventsListBox_DrawItem;
            eventsListBox.HorizontalScrollbar = true;
            eventsListBox.IntegralHeight = false;
            eventsListBox.Location = new System.Drawing.Point(0, 0);
            eventsListBox.Name = "eventsListBox";
            eventsListBox.Size = new System.Drawing.Size(584, 261);
            eventsListBox.TabIndex = 0;
            // 
            // EventLogWindow
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(584, 261);
            Controls.Add(eventsListBox);
            Name = "EventLogWindow";
            Text = "Event Log";
            FormClosing += EventLogWindow_FormClosing;
            ResumeLayout(false);
        }

        #endregion
    }
}
