using System.Windows.Forms;

namespace TradingAPITestRunner
{
    public partial class MainWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ToolStrip toolStrip1;
        private ToolStripButton runButton;
        private ToolStripButton abortButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton accountManagerButton;
        private ToolStripButton eventLogButton;
        private SplitContainer mainSplitContainer;
        private SplitContainer leftSplitContainer;
        private PropertyGrid configPropertyGrid;
        private CheckedListBox testsListBox;
        private WebBrowser resultsBrowser;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel statusLabel;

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
            toolStrip1 = new ToolStrip();
            runButton = new ToolStripButton();
            abortButton = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            accountManagerButton = new ToolStripButton();
            eventLogButton = new ToolStripButton();
            mainSplitContainer = new SplitContainer();
            leftSplitContainer = new SplitContainer();
            configPropertyGrid = new PropertyGrid();
            testsListBox = new CheckedListBox();
            resultsBrowser = new WebBrowser();
            statusStrip1 = new StatusStrip();
            statusLabel = new ToolStripStatusLabel();
            toolStrip1.SuspendLayout();
            mainSplitContainer.Panel1.SuspendLayout();
            mainSplitContainer.Panel2.SuspendLayout();
            mainSplitContainer.SuspendLayout();
            leftSplitContainer.Panel1.SuspendLayout();
            leftSplitContainer.Panel2.SuspendLayout();
            leftSplitContainer.SuspendLayout();
            statusStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.Items.AddRange(new ToolStripItem[] { runButton, abortButton, toolStripSeparator1, accountManagerButton, eventLogButton });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new System.Drawing.Size(784, 25);
            toolStrip1.TabIndex = 0;
            // 
            // runButton
            // 
            runButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            runButton.Name = "runButton";
            runButton.Text = "&Run";
            runButton.Click += runButton_Click;
            // 
            // abortButton
            // 
            abortButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            abortButton.Name = "abortButton";
            abortButton.Text = "&Abort";
            abortButton.Click += abortButton_Click;
            // 
            // accountManagerButton
            // 
            accountManagerButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            accountManagerButton.Name = "accountManagerButton";
            accountManagerButton.Text = "Account &Manager...";
            accountManagerButton.Click += accountManagerButton_Click;
            // 
            // eventLogButton
            // 
            eventLogButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            eventLogButton.Name = "eventLogButton";
            eventLogButton.Text = "&Event Log...";
            eventLogButton.Click += eventLogButton_Click;
            // 
            // mainSplitContainer
            // 
            mainSplitContainer.Dock = DockStyle.Fill;
            mainSplitContainer.Location = new System.Drawing.Point(0, 25);
            mainSplitContainer.Name = "mainSplitContainer";
            mainSplitContainer.Panel1.Controls.Add(leftSplitContainer);
            mainSplitContainer.Panel2.Controls.Add(resultsBrowser);
            mainSplitContainer.Size = new System.Drawing.Size(784, 514);
            mainSplitContainer.SplitterDistance = 300;
            mainSplitContainer.TabIndex = 1;
            // 
            // leftSplitContainer
            // 
            leftSplitContainer.Dock = DockStyle.Fill;
            leftSplitContainer.Name = "leftSplitContainer";
            leftSplitContainer.Orientation = Orientation.Horizontal;
            leftSplitContainer.Panel1.Controls.Add(configPropertyGrid);
            leftSplitContainer.Panel2.Controls.Add(testsListBox);
            leftSplitContainer.Size = new System.Drawing.Size(300, 514);
            leftSplitContainer.SplitterDistance = 260;
            leftSplitContainer.TabIndex = 0;
            // 
            // configPropertyGrid
            // 
            configPropertyGrid.Dock = DockStyle.Fill;
            configPropertyGrid.Name = "configPropertyGrid";
            configPropertyGrid.TabIndex = 0;
            configPropertyGrid.ToolbarVisible = false;
            // 
            // testsListBox
            // 
            testsListBox.CheckOnClick = true;
            testsListBox.DisplayMember = "DisplayName";
            testsListBox.Dock = DockStyle.Fill;
            testsListBox.IntegralHeight = false;
            testsListBox.Name = "testsListBox";
            testsListBox.TabIndex = 1;
            testsListBox.ItemCheck += testsListBox_ItemCheck;
            testsListBox.SelectedIndexChanged += testsListBox_SelectedIndexChanged;
            // 
            // resultsBrowser
            // 
            resultsBrowser.Dock = DockStyle.Fill;
            resultsBrowser.Name = "resultsBrowser";
            resultsBrowser.TabIndex = 0;
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new ToolStripItem[] { statusLabel });
            statusStrip1.Location = new System.Drawing.Point(0, 539);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(784, 22);
            statusStrip1.TabIndex = 2;
            // 
            // statusLabel
            // 
            statusLabel.Name = "statusLabel";
            statusLabel.Spring = true;
            statusLabel.Text = "Ready.";
            statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MainWindow
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(784, 561);
            Controls.Add(mainSplitContainer);
            Controls.Add(statusStrip1);
            Controls.Add(toolStrip1);
            Name = "MainWindow";
            Text = "Trading API Test Runner";
            FormClosed += MainWindow_FormClosed;
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            mainSplitContainer.Panel1.ResumeLayout(false);
            mainSplitContainer.Panel2.ResumeLayout(false);
            mainSplitContainer.ResumeLayout(false);
            leftSplitContainer.Panel1.ResumeLayout(false);
            leftSplitContainer.Panel2.ResumeLayout(false);
            leftSplitContainer.ResumeLayout(false);
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
