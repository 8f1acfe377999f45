using System.Windows.Forms;

namespace TradingAPITestRunner
{
    public partial class SymbolDataWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Panel symbolPanel;
        private TextBox symbolTextBox;
        private Button subscribeButton;
        private TabControl dataTabs;
        private TabPage symbolTab;
        private PropertyGrid symbolPropertyGrid;
        private TabPage quoteTab;
        private PropertyGrid quotePropertyGrid;
        private TabPage depthTab;
        private ListBox depthListBox;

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
            symbolPanel = new Panel();
            symbolTextBox = new TextBox();
            subscribeButton = new Button();
            dataTabs = new TabControl();
            symbolTab = new TabPage();
            symbolPropertyGrid = new PropertyGrid();
            quoteTab = new TabPage();
            quotePropertyGrid = new PropertyGrid();
            depthTab = new TabPage();
            depthListBox = new ListBox();
            symbolPanel.SuspendLayout();
            dataTabs.SuspendLayout();
            symbolTab.SuspendLayout();
            quoteTab.SuspendLayout();
            depthTab.SuspendLayout();
            SuspendLayout();
            // 
            // symbolPanel
            // 
            symbolPanel.Controls.Add(symbolTextBox);
            symbolPanel.Controls.Add(subscribeButton);
            symbolPanel.Dock = DockStyle.Top;
            symbolPanel.Location = new System.Drawing.Point(0, 0);
            symbolPanel.Name = "symbolPanel";
            symbolPanel.Padding = new Padding(4);
            symbolPanel.Size = new System.Drawing.Size(384, 30);
            symbolPanel.TabIndex = 0;
            // 
            // symbolTextBox
            // 
            symbolTextBox.Dock = DockStyle.Fill;
            symbolTextBox.Location = new System.Drawing.Point(4, 4);
            symbolTextBox.Name = "symbolTextBox";
            symbolTextBox.Size = new System.Drawing.Size(291, 20);
            symbolTextBox.TabIndex = 0;
            // 
            // subscribeButton
            // 
            subscribeButton.Dock = DockStyle.Right;
            subscribeButton.Location = new System.Drawing.Point(295, 4);
            subscribeButton.Name = "subscribeButton";
            subscribeButton.Size = new System.Drawing.Size(85, 22);
            subscribeButton.TabIndex = 1;
            subscribeButton.Text = "&Subscribe";
            subscribeButton.Click += subscribeButton_Click;
            // 
            // dataTabs
            // 
            dataTabs.Controls.Add(symbolTab);
            dataTabs.Controls.Add(quoteTab);
            dataTabs.Controls.Add(depthTab);
            dataTabs.Dock = DockStyle.Fill;
            dataTabs.Location = new System.Drawing.Point(0, 30);
            dataTabs.Name = "dataTabs";
            dataTabs.SelectedIndex = 0;
            dataTabs.Size = new System.Drawing.Size(384, 331);
            dataTabs.TabIndex = 1;
            // 
            // symbolTab
            // 
            symbolTab.Controls.Add(symbolPropertyGrid);
            symbolTab.Name = "symbolTab";
            symbolTab.Text = "Symbol";
            // 
            // symbolPropertyGrid
            // 
            symbolPropertyGrid.Dock = DockStyle.Fill;
            symbolPropertyGrid.HelpVisible = false;
            symbolPropertyGrid.Name = "symbolPropertyGrid";
            symbolPropertyGrid.ToolbarVisible = false;
            // 
            // quoteTab
            // 
            quoteTab.Controls.Add(quotePropertyGrid);
            quoteTab.Name = "quoteTab";
            quoteTab.Text = "Quote";
            // 
            // quotePropertyGrid
            // 
            quotePropertyGrid.Dock = DockStyle.Fill;
            quotePropertyGrid.HelpVisible = false;
            quotePropertyGrid.Name = "quotePropertyGrid";
            quotePropertyGrid.ToolbarVisible = false;
            // 
            // depthTab
            // 
            depthTab.Controls.Add(depthListBox);
            depthTab.Name = "depthTab";
            depthTab.Text = "Market Depth";
            // 
            // depthListBox
            // 
            depthListBox.Dock = DockStyle.Fill;
            depthListBox.IntegralHeight = false;
            depthListBox.Name = "depthListBox";
            // 
            // SymbolDataWindow
            // 
            AcceptButton = subscribeButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(384, 361);
            Controls.Add(dataTabs);
            Controls.Add(symbolPanel);
            Name = "SymbolDataWindow";
            Text = "Symbol Data";
            FormClosed += SymbolDataWindow_FormClosed;
            symbolPanel.ResumeLayout(false);
            symbolPanel.PerformLayout();
            dataTabs.ResumeLayout(false);
            symbolTab.ResumeLayout(false);
            quoteTab.ResumeLayout(false);
            depthTab.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
